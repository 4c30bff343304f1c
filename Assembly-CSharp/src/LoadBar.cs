/*
 * Fills a progress image, and optionally slides a scrubber, over a duration set by
 * SetProgressTimer. Update advances timer by frame time until it reaches videoTotalTime. Disabling
 * the object resets the timer and stops progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadBar : MonoBehaviour
{
    public Image loadBar;
    public RectTransform loadScruber;
    public float timer;
    public float timePassed;
    public float videoTotalTime;
    public float scruberPos;
    public float videoTimeProgressed;
    public bool usesScruber;
    public bool isInProgress;

    // Update is called once per frame
    private void Update()
    {
        if (isInProgress)
        {
            SetProgressBar();
            if (timer >= videoTotalTime)
            {
                isInProgress = false;
            }
        }
    }

    private void OnDisable()
    {
        timer = 0;
        isInProgress = false;
    }

    private void SetProgressBar()
    {
        // A duration of 0 or less never advances, and Update stops at once because timer is
        // already at or past it.
        if (timer < videoTotalTime)
        {
            timer += Time.deltaTime;
            // Example: with a total of 10 s, after 5 s the fill is 0.5 and the scrubber x is 48.5
            // of its 0–97 range.
            videoTimeProgressed = timer / videoTotalTime;

            if (usesScruber)
            {
                scruberPos = Mathf.Lerp(0, 97, videoTimeProgressed);
                loadScruber.anchoredPosition = new Vector3(scruberPos, 0, 0);
            }
            loadBar.fillAmount = Mathf.Clamp(videoTimeProgressed, 0, 1);
        }
    }

    public void SetProgressTimer(float _videoTotalTime)
    {
        videoTotalTime = _videoTotalTime;
        isInProgress = true;
        timer = 0;
    }
}
