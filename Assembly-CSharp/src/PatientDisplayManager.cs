/*
 * Shows a five-colour patient tally (white, green, yellow, red, black) and hides it when there is
 * nothing to show. Each frame, CheckForPatients decides whether content is visible, then ApplyData
 * copies the counts into the texts. With isPlayerPatientsDisplay off, it follows the serialized
 * local MyPlayer. With it on, it follows playerRef, which may be unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatientDisplayManager : MonoBehaviour
{
    [SerializeField]
    private MyPlayer myPlayerRef;
    [SerializeField]
    private GameObject content;
    [Space(10)]
    [SerializeField]
    private Text whiteText;
    [SerializeField]
    private Text greenText;
    [SerializeField]
    private Text yellowText;
    [SerializeField]
    private Text redText;
    [SerializeField]
    private Text blackText;
    [Space(10)]
    [SerializeField]
    private bool isDisplaying;
    [SerializeField]
    private bool isPlayerPatientsDisplay;
    [Space(10)]
    [SerializeField]
    private Image blackBG;
    [SerializeField]
    private Image redBG;
    [SerializeField]
    private Image yellowBG;
    [SerializeField]
    private Image greenBG;
    [SerializeField]
    private Image whiteBG;
    /// <summary>
    /// Read only when isPlayerPatientsDisplay is set. While it is null the panel stays hidden and
    /// the texts keep their last values.
    /// </summary>
    public Player playerRef;

    // Start is called before the first frame update
    void Start()
    {
        // Sets each background image to its category colour once, at start.
        SetIconColors();
    }

    // Update is called once per frame
    void Update()
    {
        CheckForPatients();
        // The texts are rewritten every frame, even while content is hidden.
        ApplyData();
    }

    void SetIconColors()
    {
        blackBG.color = Color.black;
        redBG.color = Color.red;
        yellowBG.color = Color.yellow;
        greenBG.color = Color.green;
        whiteBG.color = Color.white;
    }
    void ApplyData()
    {
        if(isPlayerPatientsDisplay)
        {
            if(playerRef != null)
            {
                whiteText.text = playerRef.PatientsWhite.ToString();
                greenText.text = playerRef.PatientsGreen.ToString();
                yellowText.text = playerRef.PatientsYellow.ToString();
                redText.text = playerRef.PatientsRed.ToString();
                blackText.text = playerRef.PatientsBlack.ToString();

            }
        }
        else
        {
            whiteText.text = myPlayerRef.PatientsWhite.ToString();
            greenText.text = myPlayerRef.PatientsGreen.ToString();
            yellowText.text = myPlayerRef.PatientsYellow.ToString();
            redText.text = myPlayerRef.PatientsRed.ToString();
            blackText.text = myPlayerRef.PatientsBlack.ToString();
        }
    }

    void CheckForPatients()
    {  
        if(!isPlayerPatientsDisplay)
        {
            // The local view is shown whenever the player's patient inventory is non-empty, not
            // based on the five counts.
            if(myPlayerRef.PlayerPatientInventory.Count != 0)
            {
                isDisplaying = true;
            }
            else
            {
                isDisplaying = false;
            }
            content.SetActive(isDisplaying);
        }
        else
        {
            if(playerRef != null)
            {
                // Another player's view is shown if any of the five counts is non-zero.
                if(playerRef.PatientsBlack != 0 || playerRef.PatientsGreen != 0|| playerRef.PatientsYellow != 0 || playerRef.PatientsRed != 0 || playerRef.PatientsWhite != 0)
                {
                    isDisplaying = true;
                }
                else
                {
                    isDisplaying = false;
                }
                content.SetActive(isDisplaying);
            }
            else
            {
                content.SetActive(false);
            }
        }

    }
}
