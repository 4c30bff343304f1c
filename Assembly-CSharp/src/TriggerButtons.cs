/*
 * Lets a physical hand press a UI Button: a collider tagged PlayerHand entering the trigger
 * invokes the button's onClick listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerButtons : MonoBehaviour
{
    private Button buttonScript;

    void Start()
    {
        buttonScript = GetComponent<Button>();
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "PlayerHand")
        {
            buttonScript.onClick.Invoke();
        }
    }
}
