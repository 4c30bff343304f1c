/*
 * Drives a hinged door that swings between its starting local rotation and an opened angle on one
 * axis. Awake records the starting rotation, builds a child trigger collider sized from the
 * rendered mesh, adds interaction and outline components, and registers a Door record in
 * Global.doors. Clicks and EventLibrary broadcasts do not move the door; they send a request
 * through Global.doors.RequestToOpenDoor, and the swing itself is applied by Open, the
 * DoorInterface entry point. SimpleDoorOpen and SimpleDoorClose only set CurrentAngle and play a
 * clip, and Update then slerps localRotation toward it each frame. Automatic doors open when the
 * local player enters the trigger and close one second after exit, without sending a request.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

using System.Collections;
using cakeslice;

public class SimplifiedDoors : MonoBehaviour, DoorInterface
{
	public string key = "Door";
	/// <summary>
	/// Degrees added to the default angle on the one axis chosen by Hinge and upAxis; for example,
	/// a side hinge with Y up and a default Y of 0 opens to 90.
	/// </summary>
	public float OpenAngle = 90.0f;
	/// <summary>
	/// X and Z are swapped in SetUpDoor when the mesh extends further along Z than X.
	/// </summary>
	public Vector3 colliderSize = new Vector3(1.1f, 0.25f, 2.8f);
	public Vector3 colliderCenter = new Vector3(0.0f, -0.5f, 0.0f);

	/// <summary>
	/// Works with Hinge to pick which Euler component rotates; the other two stay at DefaultAngle.
	/// </summary>
	public enum UpAxis { Y, X, Z };
	public UpAxis upAxis = UpAxis.Y;

	public enum OpenDir
	{
		Side, // left or right
		Bottom // down or up
	};

	public OpenDir Hinge = OpenDir.Side;

	// ==== sound ====
    public AudioClip openAudio;
    public AudioClip closeAudio;
    public AudioSource DoorAudio;
    public bool AutomaticDoor;
    /// <summary>
    /// Prevents a second close coroutine from starting while one is still waiting.
    /// </summary>
    private bool doorclosing;
    
    // ==== states ====
    protected bool opened = false;
	/// <summary>
	/// Set by each open or close and cleared once the rotation reaches its target.
	/// </summary>
	protected bool moving = false;
    protected Door door;
    private bool enter;
	
	protected Quaternion doorRot;
	protected Vector3 doorCtr;

	BoxCollider boxCollider;
	protected GameObject doorTrig;

    [SerializeField]
    private Outline outlineScript;

    [SerializeField]
    public InteractableObject interactableScript;

    // Use this for initialization
    protected virtual void Awake ()
    {
        // Initialization must run first: it creates doorTrig, which SetUpDoor positions and gives
        // its trigger collider.
        Initialization();
        SetupComponents();
    }

    protected void Initialization()
    {
        doorTrig = new GameObject("trigger");
        doorTrig.transform.parent = transform;
        doorTrig.layer = LayerMask.NameToLayer("Ignore Raycast"); ;
        doorTrig.tag = "Interactable";

        // Captured once from the local rotation at Awake; closing always returns CurrentAngle to
        // this value.
        DefaultAngle = transform.localRotation.eulerAngles;
        CurrentAngle = DefaultAngle;
        gameObject.transform.tag = "Door";
        SetUpDoor();

        // Registered so that open and close requests for this door can be routed back to it
        // through DoorInterface.
        door = new Door(gameObject.name, this, false);
        Global.doors.Add(door);
    }

    private void SetupComponents()
    {
        gameObject.layer = LayerMask.NameToLayer("Door");
        // This replaces any InteractableObject assigned in the inspector.
        interactableScript = gameObject.AddComponent<InteractableObject>();

        try
        {
            // If no outline can be attached here, the first and then the second child are tried;
            // GetChild throws when a child is missing, and the outer catch logs the exception.
            outlineScript = gameObject.AddComponent<Outline>();
            if (outlineScript == null)
            {
                if (gameObject.transform.GetChild(0) != null)
                {
                    outlineScript = gameObject.transform.GetChild(0).gameObject.AddComponent<Outline>();
                }
                if (outlineScript == null)
                {
                    if (gameObject.transform.GetChild(1) != null)
                    {
                        outlineScript = gameObject.transform.GetChild(1).gameObject.AddComponent<Outline>();
                    }
                }
            }

            interactableScript.type = InteractableObject.Interactable.IGNORE_DIST;
            interactableScript._highlighers = new List<Outline>();
            interactableScript._highlighers.Add(outlineScript);

            interactableScript.gameObject.transform.tag = "Door";
            interactableScript.gameObject.layer = LayerMask.NameToLayer("Interactable");

            //Secondary Mesh
            outlineScript.gameObject.transform.tag = "Door";
            outlineScript.gameObject.layer = LayerMask.NameToLayer("Interactable");

            // The second child of the outline's parent is tagged as a secondary mesh; if it is
            // missing, the door still works and only a log line is written.
            try
            {
                outlineScript.gameObject.transform.parent.GetChild(1).tag = "Door";
                outlineScript.gameObject.transform.parent.GetChild(1).gameObject.layer = LayerMask.NameToLayer("Interactable"); ;
            }
            catch
            {
                Debug.Log("No Glass/Secondary Mesh");
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    void OnEnable()
    {
        // Every enabled door receives the broadcast and sends its own request with the same state.
        EventLibrary.OnToggleDoorsOpen += ReceiveDoorCommand;
    }

    void OnDisable()
    {
        EventLibrary.OnToggleDoorsOpen -= ReceiveDoorCommand;
    }

    // Update is called once per frame
    protected virtual void Update ()
    {
		// Builds the target from DefaultAngle with one component replaced by CurrentAngle; for
		// example, Side with Y up gives (Dx, Cy, Dz). Every Hinge and upAxis pair assigns
		// targetRot, so the zero quaternion is never used.
		Quaternion targetRot = new Quaternion();

		if (Hinge == OpenDir.Bottom)
		{
			if (upAxis == UpAxis.Y)
			{
				targetRot = Quaternion.Euler(CurrentAngle.x, DefaultAngle.y, DefaultAngle.z);
			}
			else if (upAxis == UpAxis.Z)//Just assumed
			{
				targetRot = Quaternion.Euler(CurrentAngle.x, DefaultAngle.y, DefaultAngle.z);
			}
			else if (upAxis == UpAxis.X)//Just assumed
			{
				targetRot = Quaternion.Euler(DefaultAngle.x, DefaultAngle.y, CurrentAngle.z);
			}
		}
		if (Hinge == OpenDir.Side)
		{
			if (upAxis == UpAxis.Y)
			{
				targetRot = Quaternion.Euler(DefaultAngle.x, CurrentAngle.y, DefaultAngle.z);
			}
			else if (upAxis == UpAxis.Z)//Just assumed
			{
				targetRot = Quaternion.Euler(DefaultAngle.x, DefaultAngle.y, CurrentAngle.z);
			}
			else if (upAxis == UpAxis.X)//Just assumed
			{
				targetRot = Quaternion.Euler(CurrentAngle.x, DefaultAngle.y, DefaultAngle.z);
			}
			}

			if (transform.localRotation != targetRot)
			{
				// A factor of deltaTime moves about 1/60 of the remaining angle per frame at 60
				// fps, an easing approach; Unity's approximate quaternion equality lets the loop
				// eventually treat the target as reached.
				transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRot, Time.deltaTime * 1.0f);
			}
			else
			{
				if (moving)
				{
					moving = false;
				}
			}
	}

    public Vector3 CurrentAngle;
    public Vector3 DefaultAngle;

    /// <summary>
    /// Same request path as ToggleDoor but with an explicit state, and it applies to automatic
    /// doors too.
    /// </summary>
    private void ReceiveDoorCommand(bool state)
    {
        door.open = state;
        Global.doors.RequestToOpenDoor(door);
    }

    /// <summary>
    /// Needs a Renderer on this object or a child, whose world bounds centre becomes the trigger's
    /// position; existing box and sphere colliders are removed at once so only the new trigger
    /// remains.
    /// </summary>
    public void SetUpDoor()
	{
		if (gameObject.GetComponent("BoxCollider") != null)
		{
			DestroyImmediate(GetComponent("BoxCollider"));
		}
		if (gameObject.GetComponent("SphereCollider") != null)
		{
			DestroyImmediate(GetComponent("SphereCollider"));
		}

		Renderer meshRenderer = GetComponentInChildren<Renderer>();

		doorCtr = meshRenderer.bounds.center;
		doorRot = transform.rotation;

		try
		{
			doorTrig.transform.position = doorCtr;
			doorTrig.transform.rotation = doorRot;

			//Fix because it likes to spin when placed
			if ((doorTrig.transform.localRotation != doorRot && opened == false) || (doorTrig.transform.localRotation.z != -doorRot.z && opened == false))
			{
				doorTrig.transform.localRotation = doorRot;
			}
			else
			{
				doorTrig.transform.rotation = doorRot;
			}
			// Example: extents of x 0.05 and z 0.6 turn the default size (1.1, 0.25, 2.8) into
			// (2.8, 0.25, 1.1), keeping the long side along the door.
			if (meshRenderer.bounds.extents.z > meshRenderer.bounds.extents.x)
			{
				float svar = colliderSize.x;
				colliderSize.x = colliderSize.z;
				colliderSize.z = svar;
			}
			doorTrig.AddComponent<DoorTrigger>();
			doorTrig.AddComponent<BoxCollider>();
			boxCollider = doorTrig.GetComponent("BoxCollider") as BoxCollider;
			boxCollider.isTrigger = true;

			boxCollider.center = colliderCenter;
			boxCollider.size = colliderSize;
		}
		catch (Exception ex)
		{
			Debug.Log("SimplifiedDoors.SetUpDoor error : " + ex.ToString());
		}

		if (gameObject.GetComponent("AudioSource") == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		// Both branches end with this object's AudioSource set to full 3D sound that fades
		// linearly from 1 to 10 units, replacing any other source assigned to DoorAudio.
		if (DoorAudio == null)
		{
			// ==== init ====
			DoorAudio = gameObject.GetComponent<AudioSource>();
			DoorAudio.spatialBlend = 1f;
			DoorAudio.minDistance = 1;
			DoorAudio.maxDistance = 10;
			DoorAudio.rolloffMode = AudioRolloffMode.Linear;
			DoorAudio.playOnAwake = false;
		}
		else
		{
			DoorAudio = gameObject.GetComponent<AudioSource>();
			DoorAudio.spatialBlend = 1f;
			DoorAudio.minDistance = 1;
			DoorAudio.maxDistance = 10;
			DoorAudio.rolloffMode = AudioRolloffMode.Linear;
			DoorAudio.playOnAwake = false;
		}
	}

	/// <summary>
	/// Only a collider named Actor_MyPlayer counts; an automatic door also needs the Player tag and
	/// opens locally without sending a request.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		if (other.name == "Actor_MyPlayer")
		{
            enter = true;
            if (AutomaticDoor)
            {
                if (other.tag == "Player")
                {
                    SimpleDoorOpen();
                    opened = true;
                }
            }
		}
	}
    
	public void ToggleDoor()
	{
		// Called on the interactor's click; automatic doors never send a request.
		if (AutomaticDoor == false)
		{
			// opened flips immediately, although the door only moves once Open is called with the
			// result of the request.
			if (!opened)
			{
				opened = true;
			}
			else
			{
				opened = false;
			}

            door.open = opened;
            Global.doors.RequestToOpenDoor(door);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (other.name == "Actor_MyPlayer")
		{
			enter = false;
            if (AutomaticDoor)
            {
                // With a 1-second delay, leaving and re-entering within that second does not
                // cancel the pending close.
                if (other.tag == "Player" && doorclosing == false)
                {
                    doorclosing = true;
                    this.StartCoroutine(CloseDoor(1.0f));
                }
            }
        }
	}

	/// <summary>
	/// Changes only one component of CurrentAngle; for example, Side with Y up and a default Y of
	/// 10 sets the target Y to 100.
	/// </summary>
	public void SimpleDoorOpen()
	{
		if (Hinge == OpenDir.Side)
		{
			if (upAxis == UpAxis.Y)
			{
                CurrentAngle.y = DefaultAngle.y + OpenAngle;
            }
			else if (upAxis == UpAxis.Z)//Just assumed
			{
                CurrentAngle.z = DefaultAngle.z + OpenAngle;
            }
			else if (upAxis == UpAxis.X)//Just assumed
			{
                CurrentAngle.x = DefaultAngle.x + OpenAngle;
            }
			}
		if (Hinge == OpenDir.Bottom)
		{
			if (upAxis == UpAxis.Y)
			{
                CurrentAngle.x = DefaultAngle.x + OpenAngle;
            }
			else if (upAxis == UpAxis.Z)//Just assumed
			{
                CurrentAngle.x = DefaultAngle.x + OpenAngle;
            }
			else if (upAxis == UpAxis.X)//Just assumed
			{
                CurrentAngle.z = DefaultAngle.z + OpenAngle;
            }
			}

		if (DoorAudio != null)
		{
            // The clip plays only while the object is active.
            if (gameObject.activeSelf)
            {
                DoorAudio.clip = openAudio;
                DoorAudio.Play();
            }
		}
		
		moving = true;
	}

	public void SimpleDoorClose()
	{
        // All three components return to their defaults, whichever axis was opened.
        CurrentAngle = DefaultAngle;

        if (DoorAudio == null)//If doorAudio got deleted at some point then get it again. Not sure why this happens
        {
            DoorAudio = GetComponent<AudioSource>();
        }

		if (DoorAudio != null)
		{
            if (gameObject.activeSelf)
            {
                DoorAudio.clip = closeAudio;
                DoorAudio.Play();
            }
		}
		moving = true;
	}
    /// <summary>
    /// After waiting the given number of seconds, closes the door and clears both flags so a later
    /// exit can schedule another close.
    /// </summary>
    public IEnumerator CloseDoor(float timer)
    {
        yield return new WaitForSeconds(timer);
        SimpleDoorClose();
        opened = false;
        doorclosing = false;
    }

    //Interface stuff
    public void Open(bool open)
	{
		// Keeps opened in step with the applied state, so the next ToggleDoor requests the
		// opposite of what is shown.
		if (open)
		{
			SimpleDoorOpen();
			opened = true;
		}
		else
		{
			SimpleDoorClose();
			opened = false;
		}
	}
}
