/*
 * Debug overlay that shows, every frame, the last frame rate, an exponential moving average of it
 * and the current Unity quality level. Keypad plus and minus step the quality level within the
 * range of QualitySettings.names. Keypad multiply and divide change the averaging window by one.
 */
using UnityEngine;
using TMPro;

public class FrameRateDisplay : MonoBehaviour
{
    public TextMeshProUGUI TextObj;
    /// <summary>
    /// Averaging window in frames; larger values make the average react more slowly.
    /// </summary>
    public float averageDelay = 60f;
    public string text { get { return TextObj.text; } set { TextObj.text = value; } }
    public float movingAvg = 0f;
    public float frameRate = 0f;

    /// <summary>
    /// Index of the level last set by the two methods below; it starts at 0 and is clamped to
    /// 0..names.Length-1.
    /// </summary>
    private int QualityLevel;
    void Update()
    {
        // Keypad Plus Increases Quality
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            IncrementQualityLevel();
        }

        // Keypad Minus Decreases Quality
        if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            DecrementQualityLevel();
        }

        // Keypad Multiply Increases Average Frame Rate Delay
        if (Input.GetKeyDown(KeyCode.KeypadMultiply))
            averageDelay++;

        // Keypad Divide Decreases Average Frame Rate Delay
        if (Input.GetKeyDown(KeyCode.KeypadDivide))
            averageDelay--;

        // A zero deltaTime is replaced by 1 to avoid dividing by zero, giving a reading of 1 fps
        // for that frame.
        frameRate = 1f / (Time.deltaTime == 0 ? 1 : Time.deltaTime);
        // Each frame weighs the new reading by 1/averageDelay: with averageDelay 60, an average of
        // 50 and a reading of 60, the new average is 50·59/60 + 60/60 ≈ 50.17.
        movingAvg = movingAvg * (averageDelay - 1f) / averageDelay + frameRate / averageDelay;

        text = "Last Frame Rate: " + frameRate.ToString("0.0");
        text += "\nAvg Frame Rate |" + averageDelay.ToString() + "|: " + movingAvg.ToString("0.0");
        text += string.Format("\nCurrent Quality Level: {0}", QualitySettings.GetQualityLevel());
    }

    public void IncrementQualityLevel()
    {
        string[] names = QualitySettings.names;
        QualityLevel++;

        if (QualityLevel >= names.Length)
            QualityLevel = names.Length - 1;

        if (QualityLevel< 0)
            QualityLevel = 0;

        // The true argument applies expensive changes, such as anti-aliasing, immediately.
        QualitySettings.SetQualityLevel(QualityLevel, true);
        Debug.LogWarning("Current Quality Level: " + QualitySettings.GetQualityLevel());

    }

    public void DecrementQualityLevel()
    {
        string[] names = QualitySettings.names;
        QualityLevel--;

        if (QualityLevel >= names.Length)
            QualityLevel = names.Length - 1;

        if (QualityLevel < 0)
            QualityLevel = 0;

        QualitySettings.SetQualityLevel(QualityLevel, true);
        Debug.LogWarning("Current Quality Level: " + QualitySettings.GetQualityLevel());

    }
}
