/*
 * Describes one selectable player action, serialized so Unity's Inspector can edit it. It pairs a
 * Core.Action type and an Event with a button label and three colour tints.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAction
{
    [Tooltip("The display name of this action, shown on interface buttons.")]
    public string displayName;

    [Tooltip("The action type. This determines what method is called when selected.")]
    public Core.Action action;

    [Tooltip("The method to call when the action is selected.")]
    public Event onSelectMethod;

    /// <summary>
    /// Unity Color fields start as all-zero channels, meaning transparent black, unless they are
    /// set in the Inspector.
    /// </summary>
    [Tooltip("An optional color tint for the button's text.")]
    public Color colorText;

    [Tooltip("An optional color tint for the button's background.")]
    public Color colorBG;

    [Tooltip("An optional color tint for the button's background when highlighted.")]
    public Color colorBGHighlighted;
}
