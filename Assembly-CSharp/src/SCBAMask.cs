/*
 * Drives a four-slot breathing-air indicator, where each slot pairs a light Image with a glow
 * Image and the integer state IDs 0 to 4 choose colour patterns. SetState always calls ResetState
 * first: it stops every coroutine, re-activates and blanks all images and stops the audio. It then
 * paints the new pattern and stores the ID. Flashing is a self-restarting coroutine chain that
 * toggles a glow's active flag. OnEnable plays the power-on clip and then forces the stored state
 * again, because OnDisable blanked everything but kept currentStateId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SCBAMask : MonoBehaviour
{
    [Header("Core")]
    public int currentStateId = -1;

    [Header("Colors")]
    [SerializeField] Color offColor;
    [SerializeField] Color redColor;
    [SerializeField] Color yellowColor;
    [SerializeField] Color greenColor;

    [Header("Components")]
    [SerializeField] Image[] lights      = new Image[4];
    [SerializeField] Image[] glows       = new Image[4];

    [Header("SFX")]
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip onSFX;
    [SerializeField] AudioClip lowAirSFX;
    [SerializeField] AudioClip passSFX;

    [Header("Flashing")]
    public float flashSpeed = 0.5f;

    private void OnEnable(){
        PlayOnSoundEffect();

        // The override is needed because currentStateId still holds the same ID, which would
        // otherwise make SetState return early.
        if(currentStateId != -1){
            SetState(currentStateId, true);
        }
    }

    private void OnDisable(){
        ResetState();
    }

    public void SetState(int _stateId, bool _isOverride = false){
        // Repeating the current ID is a no-op, so running flashes and the looping low-air sound
        // are not restarted.
        if(!_isOverride && _stateId == currentStateId){
            return;
        }else{
            ResetState();
        }

        // An ID outside 0 to 4 leaves every image off after the reset but is still stored in
        // currentStateId.
        switch(_stateId){
            case 0: //Good
                lights[0].color = greenColor;
                lights[1].color = greenColor;
                lights[2].color = greenColor;
                lights[3].color = greenColor;
                glows[0].color = greenColor;
                glows[1].color = greenColor;
                glows[2].color = greenColor;
                glows[3].color = greenColor;
                break;
            case 1: //Mid
                lights[0].color = greenColor;
                lights[1].color = greenColor;
                lights[2].color = greenColor;
                lights[3].color = offColor;
                glows[0].color = greenColor;
                glows[1].color = greenColor;
                glows[2].color = greenColor;
                glows[3].color = offColor;
                break;
            case 2: //Low
                lights[0].color = offColor;
                lights[1].color = yellowColor;
                lights[2].color = yellowColor;
                lights[3].color = offColor;
                glows[0].color = offColor;
                glows[1].color = yellowColor;
                glows[2].color = yellowColor;
                glows[3].color = offColor;
                // Only the glows flash; the lights under them stay steadily yellow.
                Flash(glows[1]);
                Flash(glows[2]);
                break;
            case 3: //Critical
                lights[0].color = offColor;
                lights[1].color = offColor;
                lights[2].color = offColor;
                lights[3].color = redColor;
                glows[0].color = offColor;
                glows[1].color = offColor;
                glows[2].color = offColor;
                glows[3].color = redColor;
                Flash(glows[3]);
                // The low-air clip loops until ResetState stops it on the next state change or on
                // disable.
                audioSource.loop = true;
                audioSource.clip = lowAirSFX;
                audioSource.Play();
                break;
            // Same visuals as state 3 but without the looping low-air audio.
            case 4: //Critical
                lights[0].color = offColor;
                lights[1].color = offColor;
                lights[2].color = offColor;
                lights[3].color = redColor;
                glows[0].color = offColor;
                glows[1].color = offColor;
                glows[2].color = offColor;
                glows[3].color = redColor;
                Flash(glows[3]);
                break;
        }

        currentStateId = _stateId;
    }
    public void ResetState(){
        // Flash chains must stop before the images are re-activated, or a pending toggle could
        // hide one again.
        StopAllCoroutines();

        foreach(Image _light in lights){
            // A flash may have left this image inactive, so every one is switched back on.
            _light.gameObject.SetActive(true);
            _light.color = offColor;
        }
        foreach(Image _glow in glows){
            _glow.gameObject.SetActive(true);
            _glow.color = offColor;
        }

        audioSource.loop = false;
        audioSource.Stop();
    }

    public void Flash(Image _light){
        StartCoroutine(IFlash(_light));
    }

    /// <summary>
    /// The power-on clip plays once; any later ResetState stops it.
    /// </summary>
    public void PlayOnSoundEffect(){
        audioSource.loop = false;
        audioSource.clip = onSFX;
        audioSource.Play();
    }

    /// <summary>
    /// After waiting, it flips visibility and calls Flash, which starts a fresh coroutine rather
    /// than looping. The chain ends only through StopAllCoroutines.
    /// </summary>
    public IEnumerator IFlash(Image _light){
        yield return new WaitForSeconds(flashSpeed);
        _light.gameObject.SetActive(!_light.gameObject.activeSelf);
        Flash(_light);
    }
}
