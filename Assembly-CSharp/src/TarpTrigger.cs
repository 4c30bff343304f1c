/*
 * Moves its own GameObject onto layer 2 when it starts.
 */
using UnityEngine;

public class TarpTrigger : MonoBehaviour
{   
	void Start()
	{
        //Ignore Raycast
        this.gameObject.layer = 2;
	}

}
