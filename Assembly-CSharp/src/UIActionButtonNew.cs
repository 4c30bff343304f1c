/*
 * A patient action button that also runs treatment options. A state enum drives which overlays are
 * shown (progress, completion, inactive). Every 30th frame Update reapplies a locked highlight and
 * recomputes lock state from the patient and panel. Highlight and Unhighlight manage the glow, the
 * text colour, the description text and, for access and treatment buttons, a blue zone indicator
 * on the patient. Select picks between running the bound action and asking to abort, by player
 * type and treatment state. Setup must run first, since it resolves the parent patient and panel
 * used everywhere else.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIActionButtonNew : MonoBehaviour, IClickable {
    [System.Serializable]
    public class Template {
        public int tID;
        public int isBasic;
        public int bdID;
        public string name;
        public Texture2D texture;
        public UnityEngine.Video.VideoPlayer videoPlayer;
    }

    public enum Button {
        TREATMENT_OPTION,
        PICKUP,
        ACCESS,
        CLEAR_PICK_UP,
    }

    public enum State {
        BUTTON_CLEAR,
        TREATMENT_ONGOING,
        TREATMENT_COMPLETED,
        TREATMENT_UNAVAILABLE,
    }

    public State state;
    public Button button;
    public Template template;

    public Sprite sprite;
    public SpriteRenderer renderer;
    public Transform imageTransform;
    public LoadBar loadBarScript;

    [Tooltip("Reference to the button text element.")]
    public TextMeshProUGUI displayTextTMP;
    public Text displayText;
    [Tooltip("Reference to the highlight glow object which is set active when highlighted.")]
    public GameObject highlightGlowObject;
    public GameObject progressOverlayObject;
    public GameObject completionOverlayObject;
    public GameObject inactiveOverlayObject;
    public GameObject pictureObject;    
    public DescriptionHandler descriptionHandler;

    [SerializeField] protected PatientBase activePatient;
    [SerializeField] protected UIPanelManager activePatientPanel;

    public PlayerAction boundAction;
    protected RectTransform rect;

    [Space( 10.0f )]    
    [SerializeField] protected bool isTreatmentOptionButton = false;
    [SerializeField] protected bool isPickupButton = false;
    [SerializeField] protected bool isHighlightLocked = false;
    [SerializeField] protected bool isLocked;
    [SerializeField] protected bool usesDescription = false;

    public int bodyRegionID;
    public int treatmentId;
    public int treatmentSkillReq;
    public float treatmentTime;

    /// <summary>
    /// Update runs its checks only when the frame count is a multiple of this, so with 30 they run
    /// once every 30 frames.
    /// </summary>
    protected float tickRate = 30;
    protected bool _isHighlighted;
    [HideInInspector] public bool isHighlighted {
        get { return _isHighlighted; }
        set { _isHighlighted = value; }
    }

    public void Start() {
        Setup();
    }

    public virtual void Update() {
        if(Time.frameCount % tickRate == 0) {
            // Reapplying the highlight each tick keeps a locked button glowing after other code
            // unhighlights it.
            if( isHighlightLocked ) {
                Highlight();
            }

            UpdateButtonConditionals();
        }        
    }

    public void Highlight() {
        // Locked buttons ignore hover entirely and leave the highlighted flag unchanged.
        if( isLocked ) {
            return;
        }

        if ( _isHighlighted ) { return; }
        // Only a clear button shows the glow; in any other state the hover shows the inactive
        // overlay on treatment options instead.
        if ( state == State.BUTTON_CLEAR ) {
            highlightGlowObject.SetActive( true );

            // Creates a blue indicator under the patient only if none exists yet, sized to the
            // interior collider scale across and 0.5 high, and lowered by 0.25.
            if( button == Button.ACCESS && activePatient.innerZoneIndicatorHandler == null ) {
                activePatient.innerZoneIndicatorHandler = Instantiate( NIMSPro3.simulation.zoneIndicatorPrefab, activePatient.gameObject.transform ).GetComponent<ZoneIndicatorHandler>();
                activePatient.innerZoneIndicatorHandler.Init( Color.blue, new Vector3( 0.0f, -0.25f, 0.0f ), new Vector3( Global.interiorColliderScale, 0.5f, Global.interiorColliderScale ), true );
            }

            if( isTreatmentOptionButton ) {
                inactiveOverlayObject.SetActive( false );
                if( activePatient.innerZoneIndicatorHandler == null ) {
                    activePatient.innerZoneIndicatorHandler = Instantiate( NIMSPro3.simulation.zoneIndicatorPrefab, activePatient.gameObject.transform ).GetComponent<ZoneIndicatorHandler>();
                    activePatient.innerZoneIndicatorHandler.Init( Color.blue, new Vector3( 0.0f, -0.25f, 0.0f ), new Vector3( Global.interiorColliderScale, 0.5f, Global.interiorColliderScale ), true );
                }
            }

        } else {
            highlightGlowObject.SetActive( false );
            if( isTreatmentOptionButton ) {
                inactiveOverlayObject.SetActive( true );
            }
        }

        // The flag is set even in non-clear states, so Unhighlight later runs its non-clear
        // branch.
        isHighlighted = true;
        if( displayTextTMP != null ) {
            displayTextTMP.color = boundAction.colorBGHighlighted;
        }

        if( usesDescription ) {
            descriptionHandler.parentPanel.selectedDescription.text = descriptionHandler.desc;
        }

    }

    public void Unhighlight() {
        if( this.Equals( null ) || Object.Equals( this, "null" ) ) {
            return;
        }

        if ( !_isHighlighted ) { return; }

        // For treatment options, the indicator stays while this player's treatment is ongoing, so
        // it isn't removed in mid-treatment.
        if( state == State.BUTTON_CLEAR ) {
            highlightGlowObject.SetActive( false );

            if ( button == Button.ACCESS ) {
                if ( activePatient.innerZoneIndicatorHandler != null ) {
                    activePatient.innerZoneIndicatorHandler.DestroyIndicator();
                }
            } else if( isTreatmentOptionButton ) {
                if( !activePatientPanel.isMyTreatmentOngoing ) {
                    if( activePatient.innerZoneIndicatorHandler != null ) {
                        activePatient.innerZoneIndicatorHandler.DestroyIndicator();
                    }
                }
            }
        } else {
            // Law enforcement players on a basic option (skill requirement 0) return here, and the
            // button keeps its highlighted flag and inactive overlay.
            if( MyPlayer.main.playerType == MyPlayer.PLAYER_TYPE.LAW_ENFORCEMENT && treatmentSkillReq == 0 ) {
                return;
            }
            inactiveOverlayObject.SetActive( false );
        }

        isHighlighted = false;
        if( displayTextTMP != null ) {
            displayTextTMP.color = boundAction.colorBG;
        }

        // Clears the globally highlighted clickable whenever this button actually unhighlights.
        Core.clickableHighlighted = null;

        if( usesDescription ) {
            descriptionHandler.parentPanel.selectedDescription.text = "No Info";
        }

    }

    public void Select() {
        Debug.Log( "Button Selected" );

        if( isLocked ) {
            Debug.Log( "Button is locked" );
            return;
        }

        // Buttons that aren't treatment options run their action directly and always unhighlight
        // afterwards.
        if ( !isTreatmentOptionButton ) {
            Core.ExecuteAction( this, this.boundAction.action, GetComponentInParent<PatientBase>() );
            Unhighlight();
        } else {

            // Starting a treatment needs the player not treating, no own treatment ongoing on this
            // panel, and the option not already ongoing or completed.
            if( !MyPlayer.main.isTreating && !activePatientPanel.isMyTreatmentOngoing &&
                        state != State.TREATMENT_COMPLETED && state != State.TREATMENT_ONGOING ) {
                // Law enforcement can only start options with a non-zero skill requirement; basic
                // ones (0) do nothing for them.
                if( MyPlayer.main.playerType == MyPlayer.PLAYER_TYPE.LAW_ENFORCEMENT ) {
                    if ( treatmentSkillReq != 0 ) {
                        if( Core.ExecuteAction( this, this.boundAction.action, GetComponentInParent<PatientBase>() ) ) {
                            Unhighlight();
                        }
                    } 
                } else {
                    if( Core.ExecuteAction( this, this.boundAction.action, GetComponentInParent<PatientBase>() ) ) {
                        Unhighlight();
                    }
                }
            }

            // This check is read again after the block above, so it sees any state that the first
            // ExecuteAction changed.
            if( MyPlayer.main.isTreating && !activePatientPanel.isMyTreatmentOngoing && 
                        state != State.TREATMENT_COMPLETED && state != State.TREATMENT_ONGOING ) {
                // While the player is already treating, selecting another option asks for abort
                // confirmation instead of starting it.
                if (Core.ExecuteAction(this, Core.Action.ABORT_CONFIRMATION, GetComponentInParent<PatientBase>()))
                {
                    Unhighlight();
                }
            }
        }
    }

    public void Setup() {
        
        if( displayTextTMP != null ) {
            displayTextTMP.text = boundAction.displayName;
            displayTextTMP.color = boundAction.colorText;
        } else if( displayText != null ) {
            displayText.text = boundAction.displayName;
            // The "ASSESS" label keeps the colour already set on its Text instead of the action's
            // text colour.
            if( boundAction.displayName != "ASSESS" ) {
                displayText.color = boundAction.colorText;
            }
        }

        if( this.gameObject.GetComponentsInParent<PatientBase>() != null ) {
            // Patient and panel are looked up on the parent chain once; the rest of the class
            // reads these cached fields.
            activePatient = this.gameObject.GetComponentInParent<PatientBase>();
        }

        if( this.gameObject.GetComponentInParent<UIPanelManager>() != null ) {
            activePatientPanel = this.gameObject.GetComponentInParent<UIPanelManager>();
        }
    }

    public void ConvertToOptionButton() {
        boundAction.displayName = template.name;
        // The template's isBasic value is used as the skill requirement, so 0 marks a basic
        // option.
        treatmentSkillReq = template.isBasic;

        // Uses the whole texture with a centred pivot, e.g. a 256×128 texture gives a Rect from
        // (0,0) to (256,128).
        sprite = Sprite.Create( template.texture, new Rect( 0.0f, 0.0f, template.texture.width, template.texture.height ), new Vector2(0.5f, 0.5f) );
        FormatSprite();
    }

    public void SetHighlightLock( bool _isHighlightLocked ) {
        isHighlightLocked = _isHighlightLocked;
        // The glow follows the lock at once, so it doesn't wait for the next Update tick.
        highlightGlowObject.SetActive( _isHighlightLocked );
    }

    public void SetButtonState( State _state ) {
        switch( _state ) {
            case State.BUTTON_CLEAR: 
                state = State.BUTTON_CLEAR;
                SetStateClear();

                // A clear basic treatment option is moved straight on to TREATMENT_UNAVAILABLE for
                // law enforcement players, so they see it as disabled.
                if( boundAction.action == Core.Action.EXECUTE_TREATMENT_OPTION && MyPlayer.main.playerType == MyPlayer.PLAYER_TYPE.LAW_ENFORCEMENT &&
                        treatmentSkillReq == 0 ) {
                    SetButtonState( State.TREATMENT_UNAVAILABLE );
                }
                break;
            case State.TREATMENT_ONGOING:
                state = State.TREATMENT_ONGOING;
                SetStateOngoing();
                break;
            case State.TREATMENT_COMPLETED:
                state = State.TREATMENT_COMPLETED;
                SetStateComplete();
                break;
            case State.TREATMENT_UNAVAILABLE:
                state = State.TREATMENT_UNAVAILABLE;
                SetStateDisabled();
                break;
        }
    }

    protected void SetStateClear() {
        progressOverlayObject.SetActive( false );
        completionOverlayObject.SetActive( false );
        inactiveOverlayObject.SetActive( false );
    }

    /// <summary>
    /// Only turns the progress overlay on; clearing the other overlays is left to the state set
    /// before.
    /// </summary>
    protected void SetStateOngoing() {
        progressOverlayObject.SetActive( true );
    }

    protected void SetStateComplete() {
        progressOverlayObject.SetActive( false );
        completionOverlayObject.SetActive( true );
    }

    protected void SetStateDisabled() {
        progressOverlayObject.SetActive( false );
        inactiveOverlayObject.SetActive( true );
    }

    protected void SetLockState( bool _isLocked ) {
        isLocked = _isLocked;
        if( _isLocked ) {
            if( displayTextTMP != null ) {
                // Checking the colour first avoids rewriting it each tick when it is already grey.
                if( displayTextTMP.color != Color.grey ) {
                    displayTextTMP.color = Color.grey;
                }
            } else if( displayText != null ) {
                if( displayText.color != Color.grey ) {
                    displayText.color = Color.grey;
                }
            }
        } else {
            if( displayTextTMP != null ) {
                displayTextTMP.color = Color.white;
            } else if( displayText != null ) {
                displayText.color = Color.white;
            }
        }
    }

    protected void FormatSprite() {
        renderer.sprite = sprite;
        renderer.gameObject.transform.position = imageTransform.position;
        // A fixed scale of 3.8 by 1, set every time, whatever the texture size.
        renderer.gameObject.transform.localScale = new Vector3( 3.8f, 1.0f, 0.1f );
    }

    protected void UpdateButtonConditionals() {
        if(button == Button.ACCESS) {
            // Access locks when the patient has no injuries or has a non-zero PlayerId.
            if(!activePatient.CheckIfInjuriesExist() || activePatient.PlayerId != 0 ) {
                SetLockState( true );
            } else {
                SetLockState( false );
            }
        }
        
        if(button == Button.PICKUP) {
            // Without a panel, only the patient's PlayerId and the local player's treating flag
            // decide; with no patient either, the lock state is left as it was.
            if( activePatientPanel == null ) {
                if( activePatient != null ) {
                    if(activePatient.PlayerId != 0 || Global.MyPlayer.isTreating ) {
                        SetLockState(true);
                    } else {
                        SetLockState(false);
                    }
                }
                return;
            }

            // With a panel, any ongoing treatment, this player's or another's, locks pickup.
            if(Global.MyPlayer.isTreating || activePatientPanel.isMyTreatmentOngoing || activePatientPanel.isOtherTreatmentOngoing ) {
                SetLockState( true );
            } else {
                SetLockState( false );
            }
        }
        // Opposite of pickup: this is unlocked only while Shift and Alt are held and pickup would
        // be locked; in every other case it stays locked.
        if (button == Button.CLEAR_PICK_UP)
        {
            if (activePatientPanel == null)
            {
                if (activePatient != null)
                {
                    if (activePatient.PlayerId != 0 || Global.MyPlayer.isTreating)
                    {
                        if (Global.ShiftPressed && Global.AltPressed)
                        {
                            SetLockState(false);
                        }
                        else
                        {
                            SetLockState(true);
                        }
                    }
                    else
                    {
                        SetLockState(true);
                    }
                }
                return;
            }

            if (Global.MyPlayer.isTreating || activePatientPanel.isMyTreatmentOngoing || activePatientPanel.isOtherTreatmentOngoing)
            {
                if (Global.ShiftPressed && Global.AltPressed)
                {
                    SetLockState(false);
                }
                else
                {
                    SetLockState(true);
                }
            }
            else
            {
                SetLockState(true);
            }
        }
    }
}
