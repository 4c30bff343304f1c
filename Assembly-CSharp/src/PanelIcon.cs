/*
 * A door-mode icon keyed by its mode index in the parent DoorPanel; a hand touching it selects it
 * and at once applies its mode to the door group.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelIcon : MonoBehaviour
{
    [SerializeField] private int index;

    public int ModeIndex { get { return index; } }
    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeColor(Color color)
    {
        GetComponent<Image>().color = color;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            // A DoorPanel must exist on this object or one of its ancestors.
            DoorPanel panel = GetComponentInParent<DoorPanel>();
            panel.SelectPanel(this);
            panel.ChangeDoorSet();
        }
    }
}
