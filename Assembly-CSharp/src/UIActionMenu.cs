/*
 * Builds a world-space menu of action buttons from lists of PlayerAction, with one prefab instance
 * per action stacked under the canvas root. AddMenu fills the buttons list, and
 * CheckForExistingTreatments later reads that list against the active patient's injuries and the
 * player's treatment table. Each LateUpdate turns the menu toward the player's face point when
 * facing is enabled. Closing clears the global Core.actionMenuActive reference and destroys the
 * menu object, either at once through Close or after closeTime through AttemptClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

public class UIActionMenu : MonoBehaviour
{
    [Tooltip("A reference to the Action Button prefab, used to build the menu.")]
    public GameObject ActionButtonPrefab;
    [Tooltip("The root canvas object that the added menu items will be added to.")]
    public Transform root;
    [Tooltip("The canvas root, where generated buttons will be childed.")]
    public Transform canvasRoot;

    [Space(10)]

    [Tooltip("A list of all the actions that open when a tag is to be added to a patient.")]
    public List<PlayerAction> tagsActionList;

    [Tooltip("A list of all the actions that open when a ribbon is to be added to a patient.")]
    public List<PlayerAction> ribbonsActionList;

    [Tooltip("The vertical space from the center of one button to another.")]
    public float buttonSpace = 0.355f;

    [Space(10)]

    [Tooltip("The scale factor that the panel uses to scale based on distance to target (player camera).")]
    public float scaleFactor;

    [Range(0, 1)]
    [Tooltip("The smallest percentage of the starting scale that the panel can ever be.")]
    public float minScale;

    [SerializeField]
    private bool isFacePlayer;

    [Tooltip("The time it takes to close the menu when clicked outside of it. Setting this to zero or too low a number could prevent some menus from opening.")]
    public float closeTime = 0.1f;

    private List<PlayerAction> actions;
    /// <summary>
    /// Filled only by AddMenu, which replaces the list on each call; CheckForExistingTreatments
    /// reads it, so AddMenu must have run first.
    /// </summary>
    private List<UIActionButton> buttons;
    public List<UIActionButtonNew> buttonsToUpdate;

    private Vector2 baseScale;

    private bool isBillboarding;
    private bool isAttemptingClose;
    private bool isCancelingClose;
    private float closeTimer;
    private float closeCancelTimer;
    public bool isPatientLocked = false;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    public void SwapMaterials()
    {
    }

    private void LateUpdate()
    {
        FacePlayer();
    }

    public void SetupBasic(List<PlayerAction> actions, bool isBillboarding = true)
    {
    }
    public void SetupPatient(List<PlayerAction> actions, PatientBase target, bool isBillboarding = true)
    {
    }

    public void SetupPatientTreatment(List<PlayerAction> actions, InjuryMarker target, bool isInjury, bool isBillboarding = true)
    {
    }

    public void AttemptClose()
    {
        // Close is looked up by name and runs closeTime seconds later, so renaming Close breaks
        // this call without a compile error.
        Invoke("Close", closeTime);
    }

    public void Close()
    {
        // The global reference is cleared before the object is destroyed, so Core no longer points
        // at this menu.
        Core.actionMenuActive = null;
        GameObject.Destroy(gameObject);
    }

    public void AddMenu(List<PlayerAction> actionList)
    {
        // One button per action under the canvas root, each buttonSpace below the one before.
        buttons = new List<UIActionButton>();
        for (int i = 0; i < actionList.Count; i++)
        {
            UIActionButton button = Instantiate(ActionButtonPrefab, canvasRoot).GetComponent<UIActionButton>();
            // Offsets go downward from zero: with the default buttonSpace of 0.355, the third
            // action (i = 2) sits at y = -0.71.
            button.Setup(actionList[i], new Vector2(0f, -i * buttonSpace));
            buttons.Add(button);
        }
    }
    public void AddTagMenu()
    {
        AddMenu(tagsActionList);
    }
    public void AddRibbonMenu()
    {
    }
    public void OnPickUp(PatientBase patient)
    {
    }

    public void SetButtonLocks(Core.Action action, bool isLock)
    {

    }

    public void OnTakePatientFromPlayer()
    {
        MyPlayer.main.ActionTakePatient();
    }

    private void FacePlayer()
    {
        if (!isFacePlayer)
            return;
        // LookAt aims the forward axis at the player's face point; because this runs from
        // LateUpdate, it comes after every Update of the frame.
        transform.LookAt(MyPlayer.GetFacePoint());
    }

    private void DynamicScale()
    {

    }
    public void CheckForExistingTreatments()
    {
        // A button is greyed and untagged when the active patient has any table treatment recorded
        // on any injury; the test uses neither i nor the button's action, so every button ends in
        // the same state.
        for (int i = 0; i < buttons.Count; i ++)
        {
            foreach(var inj in Core.activePatient.GetInjuries())
            {
                foreach (MedicalModuleSync.Treatments tx in MyPlayer.main.MedModule.TreatmentTable)
                {
                    if (Core.activePatient.CheckTreatments(inj.Key, tx.name))
                    {
                        buttons[i].baseImage.color = Color.grey;
                        buttons[i].tag = "Untagged";
                    }
                }
            }
        }
    }



}
