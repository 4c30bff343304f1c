/*
 * Compares a client version with a minimum version, both given as major, minor and patch numbers
 * to the constructor.
 */
using System;

public class SFSVersionCheck
{
    private int clientMajor;
    private int clientMinor;
    private int clientPatch;
    
    private int minMajor;
    private int minMinor;
    private int minPatch;

    public SFSVersionCheck(int clientMajor, int clientMinor, int clientPatch, int minMajor, int minMinor, int minPatch)
    {
        this.clientMajor = clientMajor;
        this.clientMinor = clientMinor;
        this.clientPatch = clientPatch;

        this.minMajor = minMajor;
        this.minMinor = minMinor;
        this.minPatch = minPatch;
    }

    /// <summary>
    /// Compares major, then minor, then patch, moving on only when the higher field is equal; it
    /// returns true only when the client version is strictly lower than the minimum. E.g. client
    /// 1.2.3 against 1.2.4 gives true, while 1.2.4 against 1.2.4 or 2.0.0 against 1.9.9 gives
    /// false.
    /// </summary>
    public bool run()
    {
        bool isValid = true;

        // Major Version Checks
        if (clientMajor > minMajor)
        {
            isValid = false;
        }
        else if (clientMajor < minMajor)
        {
            isValid = true;
        }
        else if (clientMajor == minMajor)
        {
            // Minor Version Checks
            if (clientMinor > minMinor)
            {
                isValid = false;
            }
            else if (clientMinor < minMinor)
            {
                isValid = true;
            }
            else if (clientMinor == minMinor)
            {
                // Patch Version Checks
                if (clientPatch >= minPatch)
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
            }
        }

        return isValid;
    }
}
