/*
 * Reads a five-line joystick calibration text file and copies its comma-separated numbers into the
 * High, Low and Center fields of the axes on Global.FlightControls. LoadFlightControls must run
 * first: it fills fileLines, then SetValues pulls each field through GetValues by line and column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class FlightAxisLoader
{
    #region Interface

    /// <summary>
    /// Relative path, so it resolves against the process's current working directory.
    /// </summary>
    string pathToLoad = Path.Combine("FlightControls", "AxisSettings.txt");

    List<string> fileLines = new List<string>();
    /// <summary>
    /// Set after the read and SetValues; it reports that the file was read, not that
    /// Global.FlightControls was found.
    /// </summary>
    bool fileLoaded = false;

    public bool FileLoaded
    {
        get { return fileLoaded; }
    }

    public void LoadFlightControls()
    {
        if (!File.Exists(pathToLoad))
        {
            Debug.LogError("FlightAxisLoader.LoadFlightControls(): ERROR Flight Control file does not exist." +
                "\nThis will cause a crash when entering a vehicle that needs a joystick." +
                "\nPlace joystick axis calibration file in [np3 folder]\\FlightControls\\AxisSettings.txt");

            return;
        }

        // The true argument lets the reader detect the encoding from a byte order mark; Peek
        // returns -1 at end of stream, which ends the loop.
        using (System.IO.StreamReader _fileReader = new StreamReader(pathToLoad, true))
        {
            while (_fileReader.Peek() >= 0)
            {
                fileLines.Add(_fileReader.ReadLine());
            }
        }

        SetValues();
        fileLoaded = true;
        Global.ShowMessage("Flight Settings Loaded");
    }

    #endregion

    #region Private


    private void SetValues()
    {
        if (Global.FlightControls == null)
        {
            Debug.LogError("FlightAxisLoader.SetValues(): ERROR Global Instance is null...");
            return;
        }
        
        Global.FlightControls.CyclicX.High = GetValues(0,0);
        Global.FlightControls.CyclicX.Low = GetValues(0,1);
        Global.FlightControls.CyclicX.Center = GetValues(0,2);

        Global.FlightControls.CyclicY.High = GetValues(1,0);
        Global.FlightControls.CyclicY.Low = GetValues(1, 1);
        Global.FlightControls.CyclicY.Center = GetValues(1, 2);

        Global.FlightControls.Collective.High = GetValues(2, 0);
        Global.FlightControls.Collective.Low = GetValues(2, 1);

        Global.FlightControls.CollectiveThrottle.High = GetValues(3, 0);
        Global.FlightControls.CollectiveThrottle.Low = GetValues(3, 1);

        Global.FlightControls.Pedal.High = GetValues(4, 0);
        Global.FlightControls.Pedal.Low = GetValues(4, 1);
        Global.FlightControls.Pedal.Center = GetValues(4, 2);
    }

    float GetValues(int lineIndex, int stringIndex)
    {
       float result = 0;
       string[] values = fileLines[lineIndex].Split(',');

        try
        {
            // A non-numeric field leaves result at 0 without throwing; the catch is reached when
            // the line has fewer fields than stringIndex needs.
            float.TryParse(values[stringIndex], out result);
        }
        catch
        {
            Debug.LogError("file string was not a numerical value...");
        }
        
       return result;
    }
 
    #endregion
}
