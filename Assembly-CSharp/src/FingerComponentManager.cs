using UnityEngine;

/// <summary>
/// Holds both hands' pose switchers and glove data in one component so other objects can reach
/// them. It adds no behavior of its own.
/// </summary>
public class FingerComponentManager : MonoBehaviour {

    // Left glove's hand pose switcher component
    [SerializeField]
    private HandPoseSwitcher leftHand;
    // Right glove's hand pose switcher component
    [SerializeField]
    private HandPoseSwitcher rightHand;
    // Left glove's data component
    [SerializeField]
    private GloveData leftData;
    // Right glove's data component
    [SerializeField]
    private GloveData rightData;

    /// ////////////////
    /// GETTERS AND SETTERS
    /// ////////////////

    public HandPoseSwitcher LeftHand {
        get {
            return leftHand;
        }
        set {
            leftHand = value;
        }
    }
    public HandPoseSwitcher RightHand {
        get {
            return rightHand;
        }
        set {
            rightHand = value;
        }
    }
    public GloveData LeftData {
        get {
            return leftData;
        }
        set {
            leftData = value;
        }
    }
    public GloveData RightData {
        get {
            return rightData;
        }
        set {
            rightData = value;
        }
    }
}
