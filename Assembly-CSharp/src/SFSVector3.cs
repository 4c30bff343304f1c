/*
 * Stores a three-component vector or an RGB colour as an SFSArray of exactly three floats, with
 * indexes 0, 1 and 2 for x, y and z, so it can travel inside SmartFoxServer data. getVal turns it
 * back into a Vector3.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class SFSVector3 : SFSArray
{
    public SFSVector3(float x, float y, float z)
    {
        AddFloat(x);
        AddFloat(y);
        AddFloat(z);
    }

    /// <summary>
    /// Copies the first three floats of val, so val must hold at least three float elements.
    /// </summary>
    public SFSVector3(ISFSArray val)
    {
        AddFloat(val.GetFloat(0));
        AddFloat(val.GetFloat(1));
        AddFloat(val.GetFloat(2));
    }

    public SFSVector3(Vector3 val)
    {
        AddFloat(val.x);
        AddFloat(val.y);
        AddFloat(val.z);
    }

    public SFSVector3()
    {
        AddFloat(0f);
        AddFloat(0f);
        AddFloat(0f);
    }

    /// <summary>
    /// Alpha is dropped, and getVal later returns (r, g, b) as a Vector3.
    /// </summary>
    public SFSVector3(Color val)
    {
        AddFloat(val.r);
        AddFloat(val.g);
        AddFloat(val.b);
    }

    public Vector3 getVal()
    {
        return new Vector3(GetFloat(0), GetFloat(1), GetFloat(2));
    }

    /// <summary>
    /// Wraps this vector as the only element of a new outer array; for example, (1,2,3) becomes
    /// [[1,2,3]].
    /// </summary>
    public SFSArray GetArray()
    {
        SFSArray loc = new SFSArray();
        loc.AddSFSArray(this);
        return loc;
    }

    public float getX()
    {
        return GetFloat(0);
    }

    public float getY()
    {
        return GetFloat(1);
    }

    public float getZ()
    {
        return GetFloat(2);
    }

    /// <summary>
    /// Clears the array first so it still holds exactly three elements.
    /// </summary>
    public void setVal(float x, float y, float z)
    {
        removeAll();
        AddFloat(x);
        AddFloat(y);
        AddFloat(z);
    }

    private void removeAll()
    {
        // Removes elements from the end so the remaining indexes do not shift during the loop.
        for (int i = Size() - 1; i >= 0; i--)
        {
            RemoveElementAt(i);
        }
    }
}
