/*
 * Scales a camera's render texture to match the frame rate. Each frame it updates a moving average
 * of frames per second, then shrinks the texture when the average drops below one threshold and
 * grows it when the average rises above another. Size is a scale between min and max multiplied by
 * ImageRatio. The timestamps are static, so all instances share the cooldowns. Each resize
 * replaces the texture and assigns it to every registered RawImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
/// <summary>
/// This class attempts to keep the frame rate above a set threshold.
/// If the game starts running at a lower frame rate, it
/// will lower the quality of the image.  After a time, it
/// will start back up with the image.
/// </summary>
public class RenderTextureReducer : MonoBehaviour
{
    public float averageFrameRate = 25;

    [Header("Frame Rate Ranges")]
    public float DropQualityUnderThisFramerate = 25;

    public float RaiseQualityOverThisFrameRate = 25;

    [Header("Min and Max Quality Units")]
    public int min = 1;

    public int max = 16;

    [Header("Quality Units")]
    public float QualityUnitsPerDowngrade = 1;

    public float QualityUnitsPerUpgrade = 1;

    [Header("Downgrade Delays")]
    public float WaitSecondsAfterLastDowngrade = 0.1f;

    [Header("Upgrade Delays")]
    public float WaitSecondsAfterDowngrade = 4f;

    public float WaitSecondsAfterLastUpgrade = 0.25f;

    [Header("Other Info")]
    public int LastFrameRate;

    public enum Type { Fire, MyHose, OtherHose }

    public Type type;

    public List<RawImage> ToUpdate = new List<RawImage>();

    public Vector2Int ImageRatio = new Vector2Int(120, 67);

    public float CurrentScaleRatio_ReadOnly;

    private const float FrameCount = 30f;

    private static float TimeOfLastDowngrade, TimeOfLastUpgrade;

    /// <summary>
    /// Maps the current width to 0..1 across min..max, after integer division: width 480 with ratio
    /// x 120 gives 4, and (4-1)/15 = 0.2.
    /// </summary>
    public float CurrentScaleRatio {
        get {
            return (( float )(cam.targetTexture.width / ImageRatio.x - min)) / ( max - min );
        }
    }


    public Camera cam {
        get; protected set;
    }

    void Awake()
    {
        // With both thresholds at their default of 25, the seeded average of 25 is neither below
        // nor above them, so nothing changes at once.
        averageFrameRate = (RaiseQualityOverThisFrameRate + DropQualityUnderThisFramerate) / 2;
        cam = GetComponent<Camera>();
        // Starts at scale 4, which is 480 by 268 pixels with the default ratio.
        ResizeTexture(4);
    }

    float ScaleRatio {
        get {
            return averageFrameRate / RaiseQualityOverThisFrameRate;
        }
    }

    public void UpdateMovingAverage()
    {
        LastFrameRate = ( int )(1 / Time.deltaTime);

        // Each sample moves the average one thirtieth of the way toward the latest frame rate.
        averageFrameRate -= averageFrameRate / FrameCount;
        averageFrameRate += ( float )LastFrameRate / FrameCount;

        CurrentScaleRatio_ReadOnly = CurrentScaleRatio;
    }

    public void CheckMovingAverage()
    {
        CheckForChanges();
    }

    void CheckForChanges()
    {
        var v2 = Time.realtimeSinceStartup - TimeOfLastDowngrade;
        var v1 = Time.realtimeSinceStartup - TimeOfLastUpgrade;

        if (Time.realtimeSinceStartup - TimeOfLastDowngrade > WaitSecondsAfterLastDowngrade
            && averageFrameRate < DropQualityUnderThisFramerate
            && CurrentScaleRatio > 0)
        {
            Downgrade();
        }

        // An upgrade needs both the long delay since the last downgrade and the short gap since
        // the last upgrade.
        if (v2 > WaitSecondsAfterDowngrade
            && v1 > WaitSecondsAfterLastUpgrade
            && averageFrameRate > RaiseQualityOverThisFrameRate
            && CurrentScaleRatio < 1)
        {
            Upgrade();
        }
    }

    void Upgrade()
    {
        TimeOfLastUpgrade = Time.realtimeSinceStartup;
        // Steps in scale units: from scale 4 with one unit, (0.2 + 1/15) * 15 + 1 gives 5.
        ResizeTexture((CurrentScaleRatio + (QualityUnitsPerUpgrade / (max - min))) * (max - min) + min);
    }

    public void Downgrade()
    {
        TimeOfLastDowngrade = Time.realtimeSinceStartup;
        ResizeTexture((CurrentScaleRatio - (QualityUnitsPerDowngrade / (max - min))) * (max - min) + min);
    }

    public void ResizeTexture(float value)
    {
        value = Mathf.Clamp(value, min, max);

        if (cam.targetTexture != null) {
            cam.targetTexture.Release();
        }
        Vector2Int vec = new Vector2Int((int)(value*ImageRatio.x), (int)(value*ImageRatio.y));
        cam.targetTexture = new RenderTexture(( int )(ImageRatio.x * value), ( int )(ImageRatio.y * value), 0, RenderTextureFormat.ARGB32);
        cam.targetTexture.name = "RT_" + type.ToString() + vec.ToString();

        // Destroyed images compare equal to null in Unity, so they are dropped before the new
        // texture is assigned.
        ToUpdate.RemoveAll(x => x == null);
        for (int i = 0; i < ToUpdate.Count; i++) {
            if (ToUpdate[i] != null) { ToUpdate[i].texture = cam.targetTexture; }
        }
    }

    void Update()
    {
        UpdateMovingAverage();

        CheckForChanges();
    }
}
