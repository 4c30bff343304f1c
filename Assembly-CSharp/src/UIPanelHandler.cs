/*
 * Fills one injury subpanel from its Template. Setup writes the name, turns the texture into a
 * sprite on the SpriteRenderer, and clones matching treatment buttons from the scene's
 * UIPanelLoader bank into option slots. Highlight and Unhighlight toggle a glow and swap the
 * parent panel's selected description between this panel's text and "No Info".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UIPanelHandler : MonoBehaviour
{
    [Serializable]
    public class Template
    {
        public int injID;
        public int bdID;
        /// <summary>
        /// Treatment IDs are held as strings; Setup parses each with int.Parse, so a non-numeric
        /// entry throws a FormatException and stops the button build.
        /// </summary>
        public string[] treatments;
        public Texture2D texture;
        public string name;
    }

    public Template template;
    public Sprite sprite;
    public SpriteRenderer renderer;
    public Transform imageTransform;
    public List<UIActionButtonNew> subpanelOptionButtons = new List<UIActionButtonNew>();
    public List<Transform> optionTransforms;
    public GameObject highlightGlowObject;
    public TextMeshProUGUI subpanelNameText;
    public DescriptionHandler descriptionHandler;

    /// <summary>
    /// Index of the next free slot in optionTransforms; Setup advances it and never resets it, so a
    /// second Setup continues after the earlier buttons.
    /// </summary>
    public int i;
    public bool isVisible;
    public bool isDebug = false;

    private bool _isHighlighted;

    public bool isHighlighted { get => _isHighlighted; set => _isHighlighted = value; }

    public void Start()
    {
        highlightGlowObject.SetActive(false);
    }

    private void OnEnable()
    {
        DebugTreatmentButtons();
    }

    public void Highlight()
    {
        // Repeated calls do nothing until Unhighlight runs, so the description is written once per
        // highlight.
        if (_isHighlighted) return;

        highlightGlowObject.SetActive(true);
        isHighlighted = true;

        if (descriptionHandler.parentPanel.selectedDescription.text != null)
        {
            descriptionHandler.parentPanel.selectedDescription.text = descriptionHandler.desc;
        }
    }

    public void Unhighlight()
    {
        if (!_isHighlighted) return;

        highlightGlowObject.SetActive(false);
        isHighlighted = false;

        if (descriptionHandler.parentPanel.selectedDescription.text != null)
        {
            descriptionHandler.parentPanel.selectedDescription.text = "No Info";
        }

    }



    public void Setup()
    {

        UIPanelLoader loader = FindObjectOfType<UIPanelLoader>();
        subpanelNameText.text = template.name;

        // The sprite covers the whole texture with a centred pivot.
        sprite = Sprite.Create(template.texture, new Rect(0.0f, 0.0f, template.texture.width, template.texture.height), new Vector2(0.5f, 0.5f));
        FormatSprite();



        Debug.Log("InjuryPanel/Setup: InjID: " + template.injID + " bdID: " + template.bdID + " tIDs: " + template.treatments + "name: " + template.name);

        //create action buttons
        foreach (string tIDstring in template.treatments)
        {
            foreach (UIActionButtonNew actionButton in loader.treatmentOptionBank)
            {
                // Each matching bank button is cloned into the next slot. For example, treatments
                // {"3","7"} that each match one entry, with i starting at 0, fill slots 0 and 1
                // and leave i at 2. optionTransforms needs at least that many entries, or the
                // indexing throws.
                if (int.Parse(tIDstring) == actionButton.template.tID)
                {
                    UIActionButtonNew buttonSpawn = Instantiate(actionButton);
                    buttonSpawn.transform.position = optionTransforms[i].transform.position;
                    buttonSpawn.transform.SetParent(optionTransforms[i].transform);

                    subpanelOptionButtons.Add(buttonSpawn);
                    i += 1;
                }

            }

        }


    }

    private void FormatSprite()
    {
        renderer.sprite = sprite;
        renderer.gameObject.transform.position = imageTransform.position;
        // The image is turned 180 degrees about Y, enlarged 1.25 times in its plane and flattened
        // to a depth of 0.1.
        renderer.gameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
        renderer.gameObject.transform.localScale = new Vector3(1.25f, 1.25f, .1f);
    }



    private void DebugTreatmentButtons()
    {

    }
}
