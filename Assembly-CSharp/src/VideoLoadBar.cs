/*
 * Advances a fill bar and a scrubber over videoTimeTotal seconds of frame time, without reading
 * any video player.
 */
using UnityEngine.UI;
using UnityEngine;

public class VideoLoadBar : MonoBehaviour
{
    public Image loadBar;
    public RectTransform loadScruber;
    public float _timer;
    public float _timePassed;

    public float videoTimeTotal;
    public float scruberPos;

    public float videoTimeProgressed;

    private void Update()
    {
        SetProgressBar();
    }

    void SetProgressBar()
    {
        if (_timer < videoTimeTotal)
        {
            _timer += Time.deltaTime;
            videoTimeProgressed = _timer / videoTimeTotal;
            // Example: a total of 10 with 5 s elapsed gives progress 0.5 and scrubber x 48.5. Once
            // the timer reaches the total, the bar stops updating.
            scruberPos = Mathf.Lerp(0f, 97f, videoTimeProgressed);

            loadScruber.anchoredPosition = new Vector3(scruberPos, 0f, 0f);
            loadBar.fillAmount = Mathf.Clamp(videoTimeProgressed, 0f, 1f);
        }
    }
}
