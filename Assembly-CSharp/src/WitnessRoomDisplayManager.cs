using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Lists witness names under an anchor, rebuilding the list every updateRate seconds while enabled.
/// </summary>
public class WitnessRoomDisplayManager : MonoBehaviour
{
    [SerializeField] WitnessRoomManager witnessRoomScript;

    // stored prefab
    [SerializeField] TextMeshProUGUI _witnessNameTemplateObj;

    // this is the anchor point for all the new objects
    [SerializeField] Transform _missingPersonAnchor;

    // this is the rate at which the witness room gameobject update
    [SerializeField] float updateRate;

    private void Start()
    {
        witnessRoomScript = GameObject.Find("Witness Room").GetComponent<WitnessRoomManager>();
    }

    private void Update()
    {
        // Any left click anywhere closes the panel.
        if (Input.GetMouseButtonDown(0))
        {
            Close();
        }
    }

    private void OnEnable()
    {
        PopulateList();

        // The coroutine restarts itself after each run, so the list refreshes repeatedly.
        StartCoroutine(IPopulateList(updateRate));
    }

    private void OnDisable()
    {
        // StopCoroutine is given a new iterator, which does not match the running one. Disabling
        // the object stops its coroutines anyway.
        StopCoroutine(IPopulateList(updateRate));
    }

    IEnumerator IPopulateList(float updateRate)
    {
        yield return new WaitForSeconds(updateRate);
        PopulateList();
        StartCoroutine(IPopulateList(updateRate));
    }

    private void PopulateList()
    {
        // Old rows are cleared whenever any exist, so an empty room shows an empty list.
        if (_missingPersonAnchor.childCount > 0)
        {
            foreach(Transform child in _missingPersonAnchor)
            {
                // Destroy takes effect at the end of the frame, so iterating the children while
                // destroying them is allowed here.
                Destroy(child.gameObject);
            }
        }

        foreach (string name in witnessRoomScript.witnesses)
        {
            // create an instance of the observer details template
            var temp = Instantiate(_witnessNameTemplateObj, _missingPersonAnchor);

            temp.text = name;
        }
    }

    private void Close()
    {
        gameObject.SetActive(false);
        MyPlayer.main.MatchHudScreen();
        MyPlayer.main.IsPaused = false;
    }

}
