/*
 * Pressing Return starts a coroutine that fades the SteamVR compositor to its grid over half a
 * second, and isFading stops later presses from starting another fade. FadeIn fades the grid back
 * out and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class FadeTest : MonoBehaviour
{
    bool isFading = false;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Return))
        {
            if(!isFading)
            {
                isFading = true;
                StartCoroutine("FadeOut");
                Debug.Log("trying to fade...");
            }
        }
    }

    IEnumerator FadeOut()
    {
        OpenVR.Compositor.FadeGrid(0.5f, true);

        yield return new WaitForSeconds(1f);
    }

    IEnumerator FadeIn()
    {
        OpenVR.Compositor.FadeGrid(0.5f, false);

        yield return new WaitForSeconds(1f);

        isFading = false;
    }
}
