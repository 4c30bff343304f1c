/*
 * Sets up a zone marker's scale, colour and offset, and can make its indicator bob up and down.
 * Init stores the settings and, when bobbing is requested, records the start and top positions.
 * Update then runs Bob each frame, alternating rising and falling legs. UpdatePos moves the marker
 * and recomputes the bob range from the new position.
 */
using UnityEngine;

public class ZoneIndicatorHandler : MonoBehaviour
{
    #region Variables

    #region General

    [Header("Indicators")]
    public GameObject indicator;

    [Header("Components")]
    private MeshRenderer indicatorRenderer;

    [Header("Settings")]
    [SerializeField] private Vector3 bobStartPos;
    [SerializeField] private Vector3 bobEndPos;
    /// <summary>
    /// Progress from 0 to 1 through the current leg; it is reset to 0 when a leg ends.
    /// </summary>
    [SerializeField] private float currentBobPosition;
    private bool isRising = true;
    private float bobSpeed;
    private float bobHeight;
    private float totalDistance;
    private bool isBobbing;
    #endregion
    #endregion

    #region Unity Defaults
    void Update()
    {
        if (isBobbing)
        {
            Bob();
        }
    }
    #endregion

    #region Custom Functions
    public void Init(Color _color, Vector3 _offset, Vector3 _newScale, bool _isBobbing = false, float _bobHeight = 0.2f, float _bobSpeed = 0.5f)
    {
        indicator.transform.localScale = _newScale;

        if (indicatorRenderer == null)
        {
            indicatorRenderer = indicator.GetComponent<MeshRenderer>();
        }

        // Renderer.material gives this renderer its own material instance, so the colour change
        // affects only this indicator.
        indicatorRenderer.material.SetColor("_Color", _color);

        transform.localPosition = _offset;

        bobHeight = _bobHeight;
        bobSpeed = _bobSpeed;

        // Without bobbing, the endpoints are left unset and Update never calls Bob; bobHeight and
        // bobSpeed are still stored.
        if (_isBobbing)
        {
            bobStartPos = indicator.transform.position;
            bobEndPos = new Vector3(indicator.transform.position.x, indicator.transform.position.y + bobHeight, indicator.transform.position.z);
            totalDistance = Vector3.Distance(bobStartPos, bobEndPos);

            isBobbing = _isBobbing;
        }
    }

    /// <summary>
    /// Destroys an Indicator
    /// </summary>
    public void DestroyIndicator()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Controls oscilation of Indicator
    /// </summary>
    private void Bob()
    {
        // Each leg advances by bobSpeed per second, so it lasts 1 / bobSpeed seconds. With the
        // defaults, a 0.2 unit rise takes 2 seconds and the fall another 2. A leg switches
        // direction on the frame after progress reaches 1.
        if (isRising)
        {
            if(currentBobPosition < 1)
            {
                currentBobPosition += Time.deltaTime * bobSpeed;
                indicator.transform.position = Vector3.Lerp(bobStartPos, bobEndPos, currentBobPosition);
            }
            else
            {
                isRising = false;
                currentBobPosition = 0;
            }
        }
        else
        {
            if (currentBobPosition < 1)
            {
                currentBobPosition += Time.deltaTime * bobSpeed;
                indicator.transform.position = Vector3.Lerp(bobEndPos, bobStartPos, currentBobPosition);
            }
            else
            {
                isRising = true;
                currentBobPosition = 0;
            }
        }
    }

    public void UpdatePos(Vector3 _pos)
    {
        transform.position = _pos;
        // The bob endpoints follow the new position using the last bobHeight, so bobbing continues
        // around it.
        bobStartPos = _pos;
        bobEndPos = new Vector3(bobStartPos.x, bobStartPos.y + bobHeight, bobStartPos.z);
    }
    #endregion
}
