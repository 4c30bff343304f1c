/*
 * Relays an OnClick message received by this object to its direct parent.
 */
using UnityEngine;

public class ForwardClickToParent : MonoBehaviour 
{
    void OnClick() 
    {
        transform.parent.SendMessage("OnClick");
    }
}
