/*
 * Lets a UI element be dragged by the pointer while keeping all four of its corners on screen, and
 * moves its child hover panel away from nearby edges. Starting a drag reparents the element to the
 * object named _Canvas_MagnetBoard_, keeping its world position. Each drag step adds the pointer
 * delta, undoes the move if any corner would leave the screen, then places the hover panel based
 * on the element's local position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Windows;
using UnityEngine.XR;

public class UI_Magnet : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [Header("Magnet Movement Objects")]
    [SerializeField] private Vector2 lastMousePos;
    [SerializeField] private GameObject magnetBoard;
    [SerializeField] private Transform magnetParent;

    [Header("Dynamic Hover Info Mover")]
    [SerializeField] private RectTransform thisObject;
    [SerializeField] private RectTransform thisHoverInfo;

    /// <summary>
    /// SetFloats copies this into right and up at Start, so values typed into the inspector for
    /// right and up are overwritten then.
    /// </summary>
    [SerializeField] private Vector2 bufferPositionHorizontalAndVertical = new Vector2(380, 120);
    private Vector2 relocationPositionHorizontalAndVertical = new Vector2(200, 200);
    [SerializeField] private float right, up, newRight, newUp;

    private void Start()
    {
        magnetParent = gameObject.transform.parent;
        magnetBoard = GameObject.Find("_Canvas_MagnetBoard_");
        SetFloats();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The first OnDrag measures its delta from this point.
        lastMousePos = eventData.position;
        gameObject.transform.SetParent(magnetBoard.transform);
    }

    public void OnDrag(PointerEventData eventData)
    {
        RectTransform rectTrans = GetComponent<RectTransform>();
        Vector2 currentMousePos = eventData.position;
        // The screen-pixel delta since the previous event is added directly to the world position.
        Vector2 diff = currentMousePos - lastMousePos;

        Vector3 newPosition = new Vector3(diff.x, diff.y, transform.position.z);
        Vector3 bufferPosition = rectTrans.position + newPosition;
        Vector3 previousPosition = rectTrans.position;
        rectTrans.position = bufferPosition;
        //DOESNT MOVE IF BEYOND THIS
        if (!CheckRect(rectTrans))
        {
            // Puts the element back where it was instead of sliding it along the edge.
            // lastMousePos still advances, so the rejected movement is discarded rather than
            // applied later.
            rectTrans.position = previousPosition;
        }

        CheckPOS(); // Call outside for continuous checking
        lastMousePos = currentMousePos;
    }
    /// <summary>
    /// Empty, but implementing IEndDragHandler requires it.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Returns true only when all four world corners fall inside 0..Screen.width by
    /// 0..Screen.height, using x and y only. Rect.Contains excludes the maximum edge, so on a
    /// 1920-wide screen a corner at x = 1920 counts as outside.
    /// </summary>
    private bool CheckRect(RectTransform rectTrans)
    {
        bool isRectInsideScreen = false;
        int numCorners = 0;
        Vector3[] corners = new Vector3[4];
        rectTrans.GetWorldCorners(corners);
        Rect bufferZone = new Rect(0, 0, Screen.width, Screen.height);

        foreach (Vector3 x in corners) //CHECKS POSITION OF OBJECT
        {
            if (bufferZone.Contains(x))
            {
                numCorners++;
            }

            if(numCorners == 4)
            {
                isRectInsideScreen = true;
                break;
            }
        }
        return isRectInsideScreen;
    }

    /// <summary>
    /// On first use it looks up the element's RectTransform and a direct child named HoverInfo,
    /// which must exist.
    /// </summary>
    private void CheckPOS() // Check when the object is being dragged
    {
        if(thisObject != null && thisHoverInfo != null)
        {
            RelocatePOS();
        }
        else
        {
            thisObject = gameObject.GetComponent<RectTransform>();
            thisHoverInfo = transform.Find("HoverInfo").gameObject.GetComponent<RectTransform>();
            RelocatePOS();
        }
    }

    /// <summary>
    /// The checks run in order and later ones overwrite earlier ones per axis. With the default
    /// thresholds, local position (400, 150) is above 120 vertically and above 380 horizontally,
    /// putting the hover panel at (-200, -200). Between -up and up the y is reset to 0, but x has
    /// no centre case and keeps its last value. A y exactly equal to up or -up changes nothing.
    /// </summary>
    private void RelocatePOS()
    {
        float horizontalPOS = thisObject.localPosition.x;
        float verticalPOS = thisObject.localPosition.y;

        if(verticalPOS < up && verticalPOS > -up) // Buffer NORMAL POS
        {
            thisHoverInfo.localPosition = new Vector3(thisHoverInfo.localPosition.x, 0, 0);
        }

        if (verticalPOS>up)
        {
            thisHoverInfo.localPosition = new Vector3(thisHoverInfo.localPosition.x, -newUp, 0);
        }

        if (verticalPOS < -up)
        {
            thisHoverInfo.localPosition = new Vector3(thisHoverInfo.localPosition.x, newUp, 0);
        }

        if (horizontalPOS>right)
        {
            thisHoverInfo.localPosition = new Vector3(-newRight, thisHoverInfo.localPosition.y, 0);
        }

        if (horizontalPOS<-right)
        {
            thisHoverInfo.localPosition = new Vector3(newRight, thisHoverInfo.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Runs once from Start, so later edits to the buffer vector do not change the thresholds.
    /// </summary>
    private void SetFloats() {

        right = bufferPositionHorizontalAndVertical.x;
        up = bufferPositionHorizontalAndVertical.y;

        newRight = relocationPositionHorizontalAndVertical.x;
        newUp = relocationPositionHorizontalAndVertical.y;
    }
}
