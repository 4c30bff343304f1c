/*
 * Logs a test clip's length and name at start and counts seconds while it plays. It also offers a
 * delayed step that moves a treatment panel into a grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine;
using TMPro;

public class videodebugscript : MonoBehaviour
{
    public VideoPlayer testvideo;

    [SerializeField] private float timer;

    public GridLayoutGroup grid;

    public List<GameObject> treatmentPanels;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(testvideo.clip.length + " " + testvideo.clip.name);
    }

    // Update is called once per frame
    void Update()
    {
        if (testvideo.isPlaying)
        {
            timer += Time.deltaTime;
        }
    }

    IEnumerator IAddToGrid()
    {
        yield return new WaitForSeconds(2f);
        transform.SetParent(grid.transform);
    }

    public IEnumerator PopulateLimbPanel()
    {
        yield return new WaitForSeconds(10f);

        // The list needs at least six panels; the one at index 5 is moved into the grid and shown
        // 10 seconds after the coroutine starts.
        treatmentPanels[5].transform.SetParent(grid.transform);
        treatmentPanels[5].SetActive(true);
    }

}
