/*
 * Adjusts the Unity quality level at run time from a measured frame rate. Awake loads thresholds,
 * cooldowns and quality bounds from a JSON file in streaming assets. Each Run call samples the
 * unscaled frame time into a 50-slot ring buffer and averages the buffer into frames per second.
 * It then steps the quality level down or up by one when the rate crosses the low or high trigger.
 * After any change, a cooldown counted in Run calls blocks further changes while sampling
 * continues.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FrameRateManager : MonoBehaviour
{
    /// <summary>
    /// Read once in Awake; the JSON field names must match FrameRateData's fields for JsonUtility
    /// to fill them.
    /// </summary>
    private string jsonPath = Application.streamingAssetsPath + "/FrameRateData.json";

    [Serializable]
    public class FrameRateData
    {
        public int coolDownLowered;
        public int coolDownRaised;
        public float lowFrameRateTrigger;
        public float highFrameRateTrigger;
        public int qualityLevelMin;
        public int qualityLevelMax;

        public override string ToString() // for debugging
        {
            string ret = "";
            ret += ("coolDownLowered: " + coolDownLowered + "\n");
            ret += ("coolDownRaised: " + coolDownRaised + "\n");
            ret += ("lowFrameRateTrigger: " + lowFrameRateTrigger + "\n");
            ret += ("highFrameRateTrigger: " + highFrameRateTrigger + "\n");
            ret += ("qualityLevelMin: " + qualityLevelMin + "\n");
            ret += ("qualityLevelMax: " + qualityLevelMax + "\n");
            return ret;
        }
    }

    // Variables for dynamically changing scene rendering quality
    [Header("Settings")]
    public bool isActive = false;

    /// <summary>
    /// Next slot to overwrite in frameDeltaTimeArray; it wraps modulo the array length, so the
    /// oldest sample is always the one replaced.
    /// </summary>
    private int lastFrameIndex = 0;
    private float[] frameDeltaTimeArray;
    private float total;
    private float currentFrameRate;
    private int currentQualityLevel;
    /// <summary>
    /// Remaining Run calls before the quality may change again; set from coolDownRaised or
    /// coolDownLowered after each change.
    /// </summary>
    private int coolDown;

    public FrameRateData val;

    void Awake()
    {
        val = new FrameRateData();
        val = JsonUtility.FromJson<FrameRateData>(File.ReadAllText(jsonPath));
        Debug.Log(val.ToString());

        // Initialize data arrays or lists for dynamically changes scene rendering quality
        //----------------------------------------
        frameDeltaTimeArray = new float[50];
        // Starting level for the min/max checks in Run; changeQuality keeps it in step afterwards.
        currentQualityLevel = QualitySettings.GetQualityLevel();
        coolDown = 0;
    }

    public void Run()
    {
        if (isActive)
        {
            // Run Dynamic Quality Check
            //-----------------------------------------

            // 1) Calculate average frame rate
            frameDeltaTimeArray[lastFrameIndex] = Time.unscaledDeltaTime;
            lastFrameIndex = (lastFrameIndex + 1) % frameDeltaTimeArray.Length;
            currentFrameRate = CalculateFPS();

            // 2) Change scene graphical quality if required
            //-----------------------------------------

            if (coolDown > 0)
            {
                // Sampling above still runs during the cooldown, so the average already reflects
                // the new quality level when checks resume.
                coolDown--;
                return;
            }
            // Cool down finished
            // If FPS is too low, decrease quality
            if (currentFrameRate < val.lowFrameRateTrigger && currentQualityLevel > val.qualityLevelMin)
            {
                // At most one step per Run call; the min/max checks keep the level within
                // qualityLevelMin..qualityLevelMax, and rates between the two triggers leave it
                // unchanged.
                changeQuality(currentFrameRate, false);
            }
            // If FPS is good, increase quality
            else if (currentFrameRate > val.highFrameRateTrigger && currentQualityLevel < val.qualityLevelMax)
            {
                changeQuality(currentFrameRate, true);
            }
        }
    }

    private float CalculateFPS()
    {
        total = 0f;
        int count = 0;
        foreach (float deltaTime in frameDeltaTimeArray)
        {
            total += deltaTime;
            if (deltaTime > 0f) count++;
        }
        // Zero slots are left out of count, so before the buffer fills the average covers only
        // filled slots: 10 samples of 0.02 s give 10 / 0.2 = 50 FPS.
        return count / total;
    }

    private void changeQuality(float frameRate, bool increase)
    {
        // Increase Quality
        if (increase)
        {
            // Passing false tells Unity not to apply expensive changes when switching level.
            QualitySettings.IncreaseLevel(false);
            // Raising and lowering use separate cooldown lengths, both read from the JSON data;
            // the level is then read back from Unity rather than counted.
            coolDown = val.coolDownRaised;
        }
        // Decrease Quality
        else
        {
            QualitySettings.DecreaseLevel(false);
            coolDown = val.coolDownLowered;
        }
        // Update quality level
        currentQualityLevel = QualitySettings.GetQualityLevel();
        Debug.Log("Changing Quality Level: Increase? " + increase + "  Current frame rate: " + frameRate + "  Quality Level Now: " + currentQualityLevel + " (0=lowest to 5=ultra) Scene: " + SceneManager.GetActiveScene().name);
    }
}
