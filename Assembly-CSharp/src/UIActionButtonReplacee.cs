/*
 * A UIActionButtonNew that adds links to a replacer and a destination text, while keeping the base
 * per-tick Update.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIActionButtonReplacee : UIActionButtonNew {

    public UIActionButtonReplacer Replacer;
    public TextMeshProUGUI DestinationText;

    public override void Update() {
        base.Update();
    }
}
