/*
 * Matches this rig's rotation to the player every frame, turns the reticle on the first frame
 * Global.OCWarning is false, and resets camrig's world rotation in LateUpdate.
 */
using UnityEngine;

public class RigFollower : MonoBehaviour 
{
	public Transform player;

    public bool fireonce = false;
    public GameObject reticle;
    public GameObject camrig;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (!fireonce && !Global.OCWarning)
        {
            this.transform.rotation = player.rotation;
            reticle.SetActive(true);
            fireonce = true;
        }

        this.transform.rotation = player.rotation;
	}

    private void LateUpdate()
    {
        camrig.transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
