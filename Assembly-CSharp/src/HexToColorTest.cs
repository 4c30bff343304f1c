/*
 * Pressing H colors testObject's material with the color parsed from hexValue.
 */
using UnityEngine;

public class HexToColorTest : MonoBehaviour
{
    [SerializeField]
    public GameObject testObject;
    [SerializeField]
    private string hexValue;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            testObject.GetComponent<Renderer>().material.color = HexToColor(hexValue);
        }
    }

    /// <summary>
    /// Adds the leading # that ColorUtility.TryParseHtmlString expects; the parse's success flag is
    /// ignored and the out value is returned.
    /// </summary>
    public Color HexToColor(string hex)
    {
        hex = "#" + hex;
        Color color;
        ColorUtility.TryParseHtmlString(hex, out color);
        return color;

    }
}
