using UnityEngine;
/// <summary>
/// A door made of two leaves that are shown or hidden instead of rotated. Its state syncs through
/// Global.doors.
/// </summary>
public class RailwayCarDoors : MonoBehaviour,DoorInterface
{
	bool DoorOpen;
	bool inrange;
	public GameObject OuterDoor;
	public GameObject InnerDoor;
	public Transform[] doorPos;
	float opendistance = 1.5f;
	public AudioClip openAudio;
	public AudioClip closeAudio;

    private Door door;

    [SerializeField]
    public InteractableObject interactableScript;

    // Use this for initialization
    void Start () 
	{
        // Registered under the GameObject name, so door names must be unique for server commands
        // to reach the right door.
        door = new Door(gameObject.name, this, false);
        Global.doors.Add(door);

			if( gameObject.GetComponent("AudioSource") == null)
			{
				gameObject.AddComponent<AudioSource>();
				
			}
			GetComponent<AudioSource>().playOnAwake = false;

            if (interactableScript == null)
            {
                interactableScript = gameObject.GetComponent<InteractableObject>();
                if (interactableScript == null)
                {
                    interactableScript = gameObject.GetComponentInParent<InteractableObject>();
                }
            }

        }

	// Update is called once per frame
	void Update () 
	{

	}
	
	//This is for the intended behavior where you have to press the key to trigger the door when you are close and looking at the door
	public void ToggleDoor()
	{

			// Only the requested state is sent here. Nothing moves on screen until the server
			// reply calls Open or SFSaction.
			if (!DoorOpen)
			{
				DoorOpen = true;
			}
			else
			{
				DoorOpen = false;
			}

            door.open = DoorOpen;

            Global.doors.RequestToOpenDoor(door);
	}
	
	public void SFSaction(bool open)
	{
		if(open)
		{
			SimpleDoorOpen();
			DoorOpen = true;
		}
		else
		{
			SimpleDoorClose();
			DoorOpen = false;
		}
	}
	
	public void SimpleDoorOpen()
	{
		// Open means both leaves are hidden; close shows them again.
		OuterDoor.SetActive(false);
		InnerDoor.SetActive(false);
		
	}
	
	public void SimpleDoorClose()
	{
		OuterDoor.SetActive(true);
		InnerDoor.SetActive(true);
		
	}
	
	//Interface stuff
	public void Open(bool open)
	{
		if (open)
		{
			SimpleDoorOpen();
			DoorOpen = true;
		}
		else
		{
			SimpleDoorClose();
			DoorOpen = false;
		}
	}
}
