/*
 * Shows debug counters on UI text: the frame rate, seconds counted by a coroutine next to time
 * summed in fixed steps, and ticks of the interval rate counted both ways. Three self-restarting
 * coroutines keep the coroutine counters and the frame-rate text going, while Update writes the
 * other four values every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugDisplayManager : MonoBehaviour
{
    public float rate;

    [Space(10)]
    public float fps;
    public float realTime;
    public float engineTime;
    public float realSendRate;
    public float engineSendRate;

    private float dataSendCounter;

    [Space(10)]
    public Text fpsText;
    public Text realTimeText;
    public Text engineTimeText;
    public Text realSendRateText;
    public Text engineSendRateText;

    private void Start()
    {
        fps = 0;
        realTime = 0;
        engineTime = 0;
        realSendRate = 0;
        engineSendRate = 0;
        StartCoroutine(StartRealTimeCounter());
        StartCoroutine(StartRealTimeSend());
        StartCoroutine(StartFPSCounter());
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so these sums add up
        // simulated fixed steps.
        engineTime += Time.deltaTime;
        dataSendCounter += Time.deltaTime;

        // Resetting to 0 drops any overshoot; e.g. rate 0.05 with 0.02 steps fires on the third
        // step and discards 0.01.
        if (dataSendCounter >= rate ) {
            engineSendRate++;
            dataSendCounter = 0;
        }
    }

    private void Update()
    {
        // e.g. a 0.016 s frame gives 62.5, truncated to 62; the text only shows it every 0.1 s
        // through StartFPSCounter.
        fps = (int)( 1.0f / Time.unscaledDeltaTime );
        ApplyData();
    }

    private void ApplyData()
    {
        realTimeText.text = realTime.ToString();
        realSendRateText.text = realSendRate.ToString();
        engineTimeText.text = engineTime.ToString();
        engineSendRateText.text = engineSendRate.ToString();
    }

    private IEnumerator StartRealTimeSend()
    {
        yield return new WaitForSeconds(rate);
        realSendRate++;
        // Each run starts a fresh coroutine after a single wait, which gives a repeating timer.
        StartCoroutine(StartRealTimeSend());
    }

    private IEnumerator StartRealTimeCounter()
    {
        yield return new WaitForSeconds(1);
        realTime++;
        StartCoroutine(StartRealTimeCounter());
    }

    private IEnumerator StartFPSCounter()
    {
        yield return new WaitForSeconds(0.1f);
        fpsText.text = fps.ToString();
        StartCoroutine(StartFPSCounter());
    }
}
