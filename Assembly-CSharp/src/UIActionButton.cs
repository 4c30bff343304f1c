/*
 * A simple on-screen button bound to one PlayerAction. Setup places it and copies the action's
 * name and colours. Highlight and Unhighlight swap the base colour and glow and guard against
 * repeats through the highlighted flag. Select runs the action on the parent patient through Core.
 * Locking moves the tag between "Clickable" and "Untagged" and changes the text alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIActionButton : MonoBehaviour, IClickable {
	[Tooltip("Reference to the button text element.")]
	public Text displayText;
	[Tooltip("Reference to the button base image element.")]
	public Image baseImage;
	[Tooltip("Reference to the highlight glow object which is set active when highlighted.")]
	public GameObject highlightGlowObject;
	public PlayerAction boundAction;
	private RectTransform rect;
    private bool _isHighlighted;
    [HideInInspector] public bool isHighlighted { get { return _isHighlighted; } set { _isHighlighted = value; } }

    public void Start()
    {
        highlightGlowObject.SetActive(false);
    }
    public void Highlight() {
		// Returning early keeps repeated hover events from toggling the glow again.
		if (_isHighlighted) { return; }
		baseImage.color = boundAction.colorBGHighlighted;
        highlightGlowObject.SetActive(true);
        isHighlighted = true;
	}

	public void Unhighlight() {
        if (!_isHighlighted || baseImage == null) { 
            return; 
        }

        if(this.Equals(null) || Object.Equals(this, "null"))
        {
            return;
        }

		baseImage.color = boundAction.colorBG;
        highlightGlowObject.SetActive(false);
        isHighlighted = false;
    }

	public void Select() {
		// Passes null as the first argument, unlike UIActionButtonNew, which passes itself.
		Core.ExecuteAction( null, this.boundAction.action, GetComponentInParent<PatientBase>() );
        Unhighlight();
    }

	public void Setup( PlayerAction action, Vector2 startPosition ) {
		boundAction = action;
		// The RectTransform is fetched once and cached, so Setup can be called again to move the
		// button.
		if(rect == null ) {
			rect = this.GetComponent<RectTransform>();
		}
		rect.anchoredPosition = startPosition;

		displayText.text = action.displayName;
		baseImage.color = action.colorBG;
		displayText.color = action.colorText;
	}

	public void HighlightShader() {
	}

	public void UnhighlightShader() {
	}

    public void SetButtonLock(Core.Action action, bool isLock)
    {
        // Buttons whose bound action differs ignore the call, so it can be sent to every button at
        // once.
        if (boundAction.action == action)
        {
            if (isLock == false)
            {
                this.gameObject.transform.tag = "Clickable";
                // The alpha is written back into boundAction.colorText, so the new transparency
                // stays with the action as well as with the label.
                boundAction.colorText = new Color(boundAction.colorText.r, boundAction.colorText.g, boundAction.colorText.b, 0.7f);
                displayText.color = boundAction.colorText;
            }
            else
            {
                this.gameObject.transform.tag = "Untagged";
                boundAction.colorText = new Color(boundAction.colorText.r, boundAction.colorText.g, boundAction.colorText.b, 0.1f);
                displayText.color = boundAction.colorText;
            }
        }
    }

    public void UpdateButtonStatus()
    {
        // Only ever dims and untags the button while the active patient has an ongoing treatment.
        // SetButtonLock with isLock false is what sets alpha 0.7 and the Clickable tag again.
        if(Core.activePatient != null && Core.activePatient.ongoingTreatments.Count > 0)
        {
            this.gameObject.transform.tag = "Untagged";
            boundAction.colorText = new Color(boundAction.colorText.r, boundAction.colorText.g, boundAction.colorText.b, 0.1f);
            displayText.color = boundAction.colorText;
        }
    }
}
