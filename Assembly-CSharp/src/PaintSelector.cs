/*
 * Holds a fixed palette and sets the attached painter's brush colour from it. Right Control steps
 * forward through the palette and right Alt steps back. When the object has no Player ancestor,
 * each chosen colour is also sent to the local player as its gun or head colour, depending on
 * paintOrigin.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaintSelector : MonoBehaviour
{
    public enum PaintOrigin { Head, Gun }

    /// <summary>
    /// The palette position, from 0 to 10, used as the starting colour.
    /// </summary>
    [SerializeField] private int index = 0;
    [SerializeField] private PaintOrigin paintOrigin;

    private List<Color> availableColors;
    private P3D_Painter painter;

    private void Start()
    {
        // Eleven colours; index 0 is white and index 10 is black.
        availableColors = new List<Color>()
        {
            Color.white,
            Color.red,
            Color.blue,
            Color.cyan,
            Color.yellow,
            Color.green,
            Color.magenta,
            new Color(155f / 255f, 0f, 1f, 1f),
            new Color(1f, 120f /255f, 0f, 1f),
            Color.gray,
            Color.black
        };

        painter = GetComponent<P3D_Painter>();
        painter.Brush.Color = availableColors[index];

        // Objects under a Player do not report; all others push their colour to Global.MyPlayer.
        if (GetComponentInParent<Player>() == null)
        {
            SendColorToPlaerBase();
        }

    }

    public void CycleColor(int increment)
    {
        // The wrap handles steps of one: from 10, +1 gives 11, which equals Count and becomes 0,
        // and from 0, -1 becomes 10.
        index += increment;

        if (index == -1)
        {
            index = availableColors.Count - 1;
        }

        if (index == availableColors.Count)
        {
            index = 0;
        }

        painter.Brush.Color = availableColors[index];

        if (GetComponentInParent<Player>() == null)
        {
            SendColorToPlaerBase();
        }
    }

    // Sends the selected color to the local player
    private void SendColorToPlaerBase()
    {
        // paintOrigin picks which colour on the local player is updated.
        if (paintOrigin == PaintOrigin.Gun)
        {
            Global.MyPlayer.UpdateGunColor(availableColors[index]);
        }
        if (paintOrigin == PaintOrigin.Head)
        {
            Global.MyPlayer.UpdateHeadColor(availableColors[index]);
        }
    }

    private void Update()
    {
        // GetKeyDown fires once per press, so holding a key moves one colour only.
        if (Input.GetKeyDown(KeyCode.RightControl))
        {
            CycleColor(1);
        }

        if (Input.GetKeyDown(KeyCode.RightAlt))
        {
            CycleColor(-1);
        }
    }
}
