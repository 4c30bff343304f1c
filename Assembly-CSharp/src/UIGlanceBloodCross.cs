using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World-space blood-loss indicator. It follows its target's GlanceableData and can hide while the
/// parent patient is in assessment.
/// </summary>
public class UIGlanceBloodCross : MonoBehaviour
{
    public IGlanceable target;
    public GlanceableData data;

    [Tooltip("The default size of the primary panel element with no modifications for tag or witness status.")]
    public Vector2 sizeDefault; //Size of the panel when default. Changes with taging or witness options
    [Tooltip("The default position on the primary panel element with no modifications for tag or witness status.")]
    public Vector3 posDefault; //Pos of the panel when default. Changes with taging or witness options
    [Tooltip("The default position on the tag panel element with no modifications for witness status.")]
    public Vector3 posTagDefault; //Pos of the tag panel when default. Changes with witness options
    [Tooltip("Base scale that defaults before applying relative scale")]
    public Vector2 baseScale; //The base scale of the glance panel
    [Tooltip("The scale factor that the panel uses to scale based on distance to target (player camera).")]
    public float scaleFactor; //The scale factor that the panel uses to scale based on distance between it and the target
    [Range(0, 1)]
    [Tooltip("The smallest percentage of the starting scale that the panel can ever be.")]
    public float minScale; //The minimum percent of the starting scale the panel can be.
    [Range(0, 2.5f)]
    [Tooltip("The smallest percentage of the starting scale that the panel can ever be.")]
    public float maxScale; //The maximum percent of the starting scale the panel can be.


    [Header("Prefab Setup")]

    [Tooltip("How many frames between data update ticks. For example, a value of 10 will update the panel to visually reflect the target's statistics every 10 frames (every 0.167s).")]
    public float tickRate = 30; //The amount of frames inbetweent each update tick. Higher number saves on resources

    [Space(10)]

    public GameObject bloodCrossRoot;
    public Image bloodCrossBG;
    public Image bloodCrossFill;

    [Tooltip("Only visible if player is injured and losing blood.")]
    public bool isFullBloodHidden;

    private PatientBase targetPatient;

    private void Start()
    {
        // This overrides the inspector value, so the refresh interval is always 30 frames, about
        // 0.5s at 60 fps.
        tickRate = 30;
        // This is null when the object is not under a patient. The assessment check in ApplyData
        // is then skipped.
        targetPatient = gameObject.GetComponentInParent<PatientBase>();
        ApplyData();
    }

    private void Update()
    {
        // Refreshes only on frames that are a multiple of tickRate, so data is not read every
        // frame.
        if (Time.frameCount % tickRate == 0)
        {
            ApplyData();
        }
    }

    private void LateUpdate()
    {
        // Facing and scaling are skipped while the cross is hidden.
        if (bloodCrossRoot.activeSelf)
        {
            FacePlayer();
            DynamicScale();
        }
    }

    public void SetTarget(IGlanceable target)
    {
        this.target = target;
        // ApplyData reads target.data again, so this copy only lasts until the next tick.
        data = target.data;

        ApplyData();
    }

    public void ApplyData()
    {
        data = target != null ? target.data : null;

        //Blood bar display
        if (data != null)
            bloodCrossFill.fillAmount = data.bloodLevel;

        if (bloodCrossFill.fillAmount < 1)
        {
            if (!bloodCrossRoot.activeSelf)
                bloodCrossRoot.SetActive(true);
        }
        if (isFullBloodHidden && (data == null || data.bloodLevel >= 1))
        {
            // hide blood cross if full, or if data is not setup yet
            bloodCrossRoot.SetActive(false);
        }
        else
        {
            // show blood cross otherwise
            if (!bloodCrossRoot.activeSelf)
                bloodCrossRoot.SetActive(true);
        }

        // Disable blood cross in assessment
        if (targetPatient != null)
        {
            if (targetPatient.IsInAssessment)
            {
                if (base.gameObject.activeSelf == true)
                    bloodCrossRoot.gameObject.SetActive(false);
            }
            else
            {
                if (!base.gameObject.activeSelf)
                    bloodCrossRoot.gameObject.SetActive(true);
            }
        }
    }

    private void FacePlayer()
    {
        transform.LookAt(MyPlayer.GetFacePoint());
    }

    private void DynamicScale()
    {
        // Scale grows linearly with distance as a share of patientInfoEnterRange. For example,
        // distance 2, range 4 and scaleFactor 1 give half of baseScale before the clamp below.
        transform.localScale = baseScale * (Vector3.Distance(transform.position, MyPlayer.GetFacePoint()) / MyPlayer.main.patientInfoEnterRange * scaleFactor);

        // Magnitudes are compared, so the clamp limits the whole vector to between minScale and
        // maxScale times baseScale.
        if(transform.localScale.magnitude < (baseScale* minScale).magnitude)
        {
            transform.localScale = baseScale * minScale;
        }
        else if(transform.localScale.magnitude > (baseScale * maxScale).magnitude)
        {
            transform.localScale = baseScale * maxScale;
        }
    }
}
