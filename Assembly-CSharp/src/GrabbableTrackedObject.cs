using UnityEngine;

public class GrabbableTrackedObject : MonoBehaviour
{
    [SerializeField]
    private string objectName;

    private string top;
    private string side;
    private string bottom;

    public string Top
    {
        get { return top; }
    }

    public string Side
    {
        get { return side; }
    }

    public string Bottom
    {
        get { return bottom; }
    }

    [SerializeField]
    private System.Collections.Generic.List<GrabPoint> grabPoints;

    /// <summary>
    /// object locations that we're making our own, some premapped, but can be completely custom
    /// controlled object that need finger shape changes according to where the hand is on it
    /// </summary>
    public enum pointLocation { Top, Bottom, Side };

    [System.Serializable]
    public class GrabPoint
    {
        [SerializeField]
        private Transform point;

        [SerializeField]
        private pointLocation location;

        [SerializeField]
        private bool snapPoint;

        public Transform Point
        {
            get { return point; }
        }

        public pointLocation Location
        {
            get { return location; }
        }

        public bool SnapPoint
        {
            get { return snapPoint; }
        }
    }

    private bool isHeld;

    public delegate void SnappedToHandEvent(GrabbableTrackedObject obj);
    public event SnappedToHandEvent OnSnappedToHand;

    public delegate void DroppedFromHandEvent(GrabbableTrackedObject obj);
    public event DroppedFromHandEvent OnDroppedFromHand;

    private float distanceToTracker;

    public Hand CurrentHandType
    {
        get { return currentHandType; }
    }

    private const float MAX_DISTANCE = 0.23f;
    private Hand currentHandType;
    private Transform currentHand;

    private void Start()
    {
        // Pose names are built once here, so the name strings are empty until Start has run and
        // renaming objectName later has no effect.
        top = objectName + "_Top";
        side = objectName + "_Side";
        bottom = objectName + "_Bottom";

        // The right hand is the default holder until a snap records the actual hand.
        currentHandType = Hand.Right;
    }

    private void Update()
    {
        if (isHeld)
        {
            CheckDistance();
        }
    }

    /// <summary>
    /// does a check to see which pose the hand should be in and also
    /// tells us if there's a need to snap the controller to a predicted point
    /// which replaces the hand/gun positions so they're aligned better
    /// </summary>
    public string DetectObjectPosition(Transform hand, Transform snapPoint, Hand handType)
    {
        // GetClosestPoint needs at least one grab point; with an empty list it reads index -1 and
        // throws.
        var point = GetClosestPoint(hand);
        currentHand = hand;

        // Snapping happens only in the two tracked-gun control states, and only when the nearest
        // point is flagged as a snap point.
        if (point.SnapPoint && !HandTrackersInactive())
        {
            // currentHand is set before this call because SnapToHand parents the object under that
            // hand's parent.
            SnapToHand(snapPoint);
            currentHandType = handType;
        }

        return GetLocation(point.Location);
    }

    /// <summary>
    /// does a check to see if we're close enough to our known points to determine a location
    /// </summary>
    private GrabPoint GetClosestPoint(Transform other)
    {
        int bestPoint = -1;
        float bestDistance = System.Single.MaxValue;

        for (int i = 0; i < grabPoints.Count; i++)
        {
            float distance = Vector3.Distance(other.position, grabPoints[i].Point.position);

            if (distance < bestDistance)
            {
                bestDistance = distance;
                bestPoint = i;
            }
        }

        // Ties keep the earlier point, because the comparison is strictly less-than.
        return grabPoints[bestPoint];
    }

    /// <summary>
    /// returns what state the hand should be in
    /// </summary>
    private string GetLocation(pointLocation loc)
    {
        switch (loc)
        {
            case pointLocation.Top:
                return top;

            case pointLocation.Bottom:
                return bottom;

            case pointLocation.Side:
                return side;

            default:
                // Never reached for the three declared locations; an empty name finds no pose in
                // the database.
                return "";
        }
    }

    private void SnapToHand(Transform snapPoint)
    {
        isHeld = true;
        // The snap point's local pose is copied into the hand's parent space, so it only lines up
        // if the snap point shares that same parent.
        this.transform.parent = currentHand.parent;
        this.transform.localPosition = snapPoint.localPosition;
        this.transform.localRotation = snapPoint.localRotation;

        if (OnSnappedToHand != null)
        {
            OnSnappedToHand(this);
        }
    }

    private void DropFromHand()
    {
        isHeld = false;

        if (OnDroppedFromHand != null)
        {
            OnDroppedFromHand(this);
        }
    }

    private bool HandTrackersInactive()
    {
        // True for every control state except TwoGlovesOneGun and FourTrackersOneGun.
        return Global.vrState != VRControlState.TwoGlovesOneGun && Global.vrState != VRControlState.FourTrackersOneGun;
    }

    private void CheckDistance()
    {
        // Outside the tracked-gun states a held object is never dropped by distance.
        if(HandTrackersInactive())
        {
            return;
        }

        // The gun is measured against the tracker of the arm holding it.
        if (currentHandType == Hand.Right)
        {
            distanceToTracker = Mathf.Abs(Vector3.Distance(VRIKHandlerManager.Instance.GunTarget.parent.position, VRIKHandlerManager.Instance.RightArmTrackerTarget.parent.position));
        }
        else
        {
            distanceToTracker = Mathf.Abs(Vector3.Distance(VRIKHandlerManager.Instance.GunTarget.parent.position, VRIKHandlerManager.Instance.LeftArmTrackerTarget.parent.position));
        }

        // MAX_DISTANCE is in world units; a 0.3 gap between gun and tracker exceeds 0.23 and drops
        // the object.
        if (distanceToTracker > MAX_DISTANCE)
        {
            // Only isHeld and the event change here; the object stays parented to the hand.
            DropFromHand();
        }
    }
}
