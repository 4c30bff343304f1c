/*
 * Moves a door in one of three ways: one body that rotates about one axis, one body that slides,
 * or two panels that slide apart in opposite directions. The open and close methods only set a
 * target angle or position and play a clip, and Update then eases the transform toward that target
 * each frame. A door opens from its trigger collider when it counts tagged objects, from a button
 * press while something is inside, or from outside calls through Open. SetUpDoor must run before
 * any open or close call, because it records the default pose and sets up the AudioSource those
 * calls use.
 */
using UnityEngine;

public class DoorScript2 : MonoBehaviour, DoorInterface {

	public enum OpenDirection {x, y, z};
	public OpenDirection openDir;

	public enum doorType {SIMPLE, AUTOMATIC, DOUBLE_AUTOMATIC};
    public doorType DoorType;

	public enum OpenStyle {Automatic, KeyPress};
	public OpenStyle openStyle;

	public bool Lock;
	public AudioClip openAudio;
	public AudioClip closeAudio;
	public AudioSource DoorAudio;

	/// <summary>
	/// Lerp and Slerp use Time.deltaTime * smooth as t, so at 60 fps about a sixth of the remaining
	/// gap closes each frame; since t is clamped to 1, very low frame rates snap straight to the
	/// target.
	/// </summary>
	float smooth = 10.0f;
	/// <summary>
	/// A simple door uses only the y value, as the sphere radius; sliding doors use the whole
	/// vector as the box size.
	/// </summary>
	public Vector3 ColliderDistance = new Vector3(0.75f, 0.75f, 0.75f);
	public string key = "Door";
	public static int tagsSize = 1;
	/// <summary>
	/// The length comes from the static tagsSize when the field is initialised; changing tagsSize
	/// later does not resize arrays that already exist.
	/// </summary>
	public string[] tags = new string[tagsSize];

	private Door door;
	private bool enter;

	private Vector3 CurrentAngle;
	private Vector3 DefaultAngle;
	public float OpenAngle = 90.0f;
	/// <summary>
	/// Key-press toggle state: 1 means closed and the next press opens, 2 means open and the next
	/// press closes.
	/// </summary>
	private int simpleOpen = 1;

	private float childObjectScaleX;
	public GameObject doorBody;
	private Vector3 DefaultPosition;
	private Vector3 CurrentPosition;

	public GameObject LeftDoor, RightDoor;
	private Vector3 LDefaultPosition, LCurrentPosition;
	private Vector3 RDefaultPosition, RCurrentPosition;

	private float OpenDist = 1.0f;

	private bool opened = false;
	/// <summary>
	/// Number of tagged collider entries counted while unlocked; the door opens on the change from
	/// 0 to 1 and closes on the change back to 0.
	/// </summary>
	private int objCount = 0;
	
	/// <summary>
	/// Only the SIMPLE branch updates simpleOpen, so a later key press on a simple door toggles
	/// from the state set here.
	/// </summary>
	public void SFSaction(bool open){
		switch(DoorType){
			case doorType.SIMPLE:
				if(open){
					SimpleDoorOpen();
					simpleOpen = 2;
				} else {
					SimpleDoorClose();
					simpleOpen = 1;
				}
				break;
			case doorType.AUTOMATIC:
				if(open){
					AutomaticDoorOpen();
				} else {
					AutomaticDoorClose();
				}
				break;
			case doorType.DOUBLE_AUTOMATIC:
				if(open){
					DoubleAutomaticDoorOpen();
				} else {
					DoubleAutomaticDoorClose();
				}
				break;
		}
	}

	/// <summary>
	/// SetUpDoor must capture the default pose before testPosition_Close runs. A name containing an
	/// uppercase "L" flips the swing direction, so 90 becomes -90.
	/// </summary>
	void Start(){
		SetUpDoor();
		door = new Door(gameObject.name, this, false);
		Global.doors.Add(door);
		testPosition_Close();
		if(transform.name.Contains("L"))
			OpenAngle *= -1;
	}

	/// <summary>
	/// Returns early once the door has reached its target, so no easing work is done for a door at
	/// rest.
	/// </summary>
	void Update(){
		switch(DoorType){
			case doorType.SIMPLE:
				if(CurrentAngle == transform.eulerAngles)
					return;
				break;
			case doorType.AUTOMATIC:
				if(CurrentPosition == doorBody.transform.localPosition)
					return;
				break;
			case doorType.DOUBLE_AUTOMATIC:
				if(LCurrentPosition == LeftDoor.transform.localPosition && RCurrentPosition == RightDoor.transform.localPosition)
					return;
				break;
			default:
				Debug.Log("DoorScript|Update|switch(DoorType): Error invalid value: " + DoorType);
				Debug.Log("Expected doorType.SIMPLE, doorType.AUTOMATIC, or doorType.DOUBLE_AUTOMATIC");
				break;
		}

		// A door locked mid-motion stops easing and stays where it is.
		if(Lock)
			return;

		if(DoorType == doorType.SIMPLE){
		// The target rotation takes only the openDir axis from CurrentAngle and keeps the current
		// local angles on the other two axes.
		var qTo = new Quaternion();
			if(openDir == OpenDirection.x)
				qTo = Quaternion.Euler(CurrentAngle.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
			if(openDir == OpenDirection.y)
				qTo = Quaternion.Euler(transform.localEulerAngles.x, CurrentAngle.y, transform.localEulerAngles.z);
			if(openDir == OpenDirection.z)
				qTo = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, CurrentAngle.z);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, qTo, Time.deltaTime * smooth);
		}

		if(DoorType == doorType.AUTOMATIC)
			doorBody.transform.localPosition = Vector3.Lerp(doorBody.transform.localPosition, CurrentPosition, Time.deltaTime * smooth);

		if(DoorType == doorType.DOUBLE_AUTOMATIC){ 
			LeftDoor.transform.localPosition = Vector3.Lerp(LeftDoor.transform.localPosition, LCurrentPosition, Time.deltaTime * smooth);
			RightDoor.transform.localPosition = Vector3.Lerp(RightDoor.transform.localPosition, RCurrentPosition, Time.deltaTime * smooth);
		}
	} 

	/// <summary>
	/// The simple door swaps any BoxCollider for a trigger SphereCollider, and the sliding types do
	/// the reverse. DestroyImmediate removes the old collider at once, so the
	/// GetComponent&lt;Collider&gt;() that follows finds the collider that was kept.
	/// </summary>
	public void SetUpDoor(){
		if(DoorType == doorType.SIMPLE){
			DefaultAngle.x = transform.localEulerAngles.x;
			DefaultAngle.y = transform.localEulerAngles.y;
			DefaultAngle.z = transform.localEulerAngles.z;
			CurrentAngle = DefaultAngle;

			if(gameObject.GetComponent("SphereCollider") == null){
				gameObject.AddComponent<SphereCollider>();
			}			
			if(gameObject.GetComponent("BoxCollider") != null){
				DestroyImmediate (GetComponent("BoxCollider"));
			}

			SphereCollider SC = GetComponent("SphereCollider") as SphereCollider;
			GetComponent<Collider>().isTrigger = true;

			SC.radius = ColliderDistance.y;
		}

		if(DoorType == doorType.AUTOMATIC){
			if(doorBody != null){
				DefaultPosition = doorBody.transform.localPosition;
				CurrentPosition = DefaultPosition;
			}
		}

		if(DoorType == doorType.DOUBLE_AUTOMATIC){
			if(LeftDoor != null && RightDoor != null){
				LDefaultPosition = LeftDoor.transform.localPosition;
				RDefaultPosition = RightDoor.transform.localPosition;
				LCurrentPosition = LDefaultPosition;
				RCurrentPosition = RDefaultPosition;
			}
		}

		if(DoorType == doorType.DOUBLE_AUTOMATIC || DoorType == doorType.AUTOMATIC){
			if(gameObject.GetComponent("BoxCollider") == null){
				gameObject.AddComponent<BoxCollider>();
			}			
			if(gameObject.GetComponent("SphereCollider") != null){
				DestroyImmediate (GetComponent("SphereCollider"));
			}

			BoxCollider BC = GetComponent("BoxCollider") as BoxCollider;
			BC.center = Vector3.zero;
			BC.size = ColliderDistance;

			GetComponent<Collider>().isTrigger = true;
		}

		// Both branches apply the same settings: fully 3D sound with linear rolloff between 1 and
		// 10 units.
		if(gameObject.GetComponent("AudioSource") == null){
			gameObject.AddComponent<AudioSource>();
			DoorAudio = gameObject.GetComponent<AudioSource>();
			DoorAudio.spatialBlend = 1;
			DoorAudio.minDistance = 1;
			DoorAudio.maxDistance = 10;
			DoorAudio.rolloffMode = AudioRolloffMode.Linear;
			DoorAudio.playOnAwake = false;
		} else {
			DoorAudio = gameObject.GetComponent<AudioSource>();
			DoorAudio.spatialBlend = 1;
			DoorAudio.minDistance = 1;
			DoorAudio.maxDistance = 10;
			DoorAudio.rolloffMode = AudioRolloffMode.Linear;
			DoorAudio.playOnAwake = false;
		}
	}

	/// <summary>
	/// Acts only for key-press doors that are unlocked, when the button named by key goes down this
	/// frame while enter is set. Closing is also reported through RequestToOpenDoor, with door.open
	/// set to false.
	/// </summary>
	public void LateUpdate(){
		if(openStyle == OpenStyle.KeyPress)
		if(!Lock)
		if(Input.GetButtonDown(key))
		if(enter){
			switch(simpleOpen){
				case 1:
					simpleOpen++;
					if(DoorType == doorType.SIMPLE){
						SimpleDoorOpen();
						opened = true;
					}
					if(DoorType == doorType.AUTOMATIC){
						AutomaticDoorOpen();
						opened = true;
					}
					if(DoorType == doorType.DOUBLE_AUTOMATIC){
						DoubleAutomaticDoorOpen();
						opened = true;
					}
					break;
				case 2:
					simpleOpen--;
					if(DoorType == doorType.SIMPLE){
						SimpleDoorClose();
						opened = false;
					}
					if(DoorType == doorType.AUTOMATIC){
						AutomaticDoorClose();
						opened = false;
					}
					if(DoorType == doorType.DOUBLE_AUTOMATIC){
						DoubleAutomaticDoorClose();
						opened = false;
					}
					break;
			}
			door.open = opened;
			Global.doors.RequestToOpenDoor(door);
		}
	}

	/// <summary>
	/// enter is set for any collider, tagged or not, and before the lock check. Each tag that
	/// matches adds one to the count, so with two tagged objects the first opens the door and the
	/// second does nothing.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		enter = true;
		if(Lock)
			return;

		foreach(string t in tags){
			if(other.CompareTag(t)){
				objCount++;
				if(objCount == 1){
					if(openStyle == OpenStyle.Automatic){
						if(DoorType == doorType.SIMPLE){
							SimpleDoorOpen();
						}
						if(DoorType == doorType.AUTOMATIC){
							AutomaticDoorOpen();
						}
						if(DoorType == doorType.DOUBLE_AUTOMATIC){
							DoubleAutomaticDoorOpen();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Any collider leaving clears enter, even if other objects are still inside the trigger.
	/// </summary>
	public void OnTriggerExit(Collider other) {
		enter = false;
		if(Lock)
			return;

		foreach(string t in tags){
			if(other.CompareTag(t)){
				if(objCount <= 0)
					continue;
				objCount--;
				// Closes only when the last tagged object leaves; the count is shared with entries
				// made while unlocked and never drops below zero.
				if(objCount == 0){
					if(openStyle == OpenStyle.Automatic){
						if(DoorType == doorType.SIMPLE){
							SimpleDoorClose();
						}
						if(DoorType == doorType.AUTOMATIC){
							AutomaticDoorClose();
						}
						if(DoorType == doorType.DOUBLE_AUTOMATIC){
							DoubleAutomaticDoorClose();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the openDir axis of the target changes: a default y of 180 with OpenAngle 90 gives a
	/// target of 270. The clip plays on every call, even if the door is already open.
	/// </summary>
	public void SimpleDoorOpen(){
		if(openDir == OpenDirection.x)
			CurrentAngle.x = DefaultAngle.x + OpenAngle;
		if(openDir == OpenDirection.y)
			CurrentAngle.y = DefaultAngle.y + OpenAngle;
		if(openDir == OpenDirection.z)
			CurrentAngle.z = DefaultAngle.z + OpenAngle;

		DoorAudio.clip = openAudio;
		DoorAudio.Play();
	}

	/// <summary>
	/// Resetting the whole vector returns every axis to the pose recorded by SetUpDoor.
	/// </summary>
	public void SimpleDoorClose(){
		CurrentAngle = DefaultAngle;

		DoorAudio.clip = closeAudio;
		DoorAudio.Play();
	}
	
	/// <summary>
	/// The target is offset from the default, not from the current position, so repeated calls keep
	/// the same target: a default x of 2 gives 3.
	/// </summary>
	public void AutomaticDoorOpen(){
		if(openDir == OpenDirection.x)
			CurrentPosition.x = DefaultPosition.x + OpenDist;
		if(openDir == OpenDirection.y)
			CurrentPosition.y = DefaultPosition.y + OpenDist;
		if(openDir == OpenDirection.z)
			CurrentPosition.z = DefaultPosition.z + OpenDist;

		DoorAudio.clip = openAudio;
		DoorAudio.Play();
	}

	public void AutomaticDoorClose(){
		CurrentPosition = DefaultPosition;

		DoorAudio.clip = closeAudio;
		DoorAudio.Play();
	}

	/// <summary>
	/// The panels move in opposite directions: default x values of 0.5 and -0.5 become targets of
	/// 1.5 and -1.5.
	/// </summary>
	public void DoubleAutomaticDoorOpen(){
		if(openDir == OpenDirection.x){
			LCurrentPosition.x = LDefaultPosition.x + OpenDist;
			RCurrentPosition.x = RDefaultPosition.x - OpenDist;
		}
		if(openDir == OpenDirection.y){
			LCurrentPosition.y = LDefaultPosition.y + OpenDist;
			RCurrentPosition.y = RDefaultPosition.y - OpenDist;
		}
		if(openDir == OpenDirection.z){
			LCurrentPosition.z = LDefaultPosition.z + OpenDist;
			RCurrentPosition.z = RDefaultPosition.z - OpenDist;
		}
		DoorAudio.clip = openAudio;
		DoorAudio.Play();
	}

	public void DoubleAutomaticDoorClose(){
		LCurrentPosition = LDefaultPosition;
		RCurrentPosition = RDefaultPosition;

		DoorAudio.clip = closeAudio;
		DoorAudio.Play();
	}

	/// <summary>
	/// Snaps the transforms at once by adding the offset to where they are now, not to the
	/// defaults. The opened guard keeps repeated calls from stacking the offset. The targets that
	/// Update eases toward are left unchanged.
	/// </summary>
	public void testPosition_Open(){
		if(!opened){
			if(DoorType == doorType.SIMPLE){
				if(openDir == OpenDirection.x)
						setEuler("x", OpenAngle);
				if(openDir == OpenDirection.y)
						setEuler("y", OpenAngle);
				if(openDir == OpenDirection.z)
						setEuler("z", OpenAngle);
			}
			
			if(DoorType == doorType.AUTOMATIC){
				if(openDir == OpenDirection.x)
					setLocal(doorBody, "x", OpenDist);
				if(openDir == OpenDirection.y)
					setLocal(doorBody, "y", OpenDist);
				if(openDir == OpenDirection.z)
					setLocal(doorBody, "z", OpenDist);
			}
			
			if(DoorType == doorType.DOUBLE_AUTOMATIC){
				if(openDir == OpenDirection.x){
					setLocal(LeftDoor, "x", OpenDist);
					setLocal(RightDoor, "x", -OpenDist);
				}
				if(openDir == OpenDirection.y){
					setLocal(LeftDoor, "y", OpenDist);
					setLocal(RightDoor, "y", -OpenDist);
				}
				if(openDir == OpenDirection.z){
					setLocal(LeftDoor, "z", OpenDist);
					setLocal(RightDoor, "z", -OpenDist);
				}
			}
		}
		opened = true;
	}

	/// <summary>
	/// Applies the inverse of testPosition_Open's offsets, and only when opened is true; at Start
	/// opened is false, so this only sets it to false.
	/// </summary>
	public void testPosition_Close(){
		if(opened){
			if(DoorType == doorType.SIMPLE){
				if(openDir == OpenDirection.x)
						setEuler("x", -OpenAngle);
				if(openDir == OpenDirection.y)
						setEuler("y", -OpenAngle);
				if(openDir == OpenDirection.z)
						setEuler("z", -OpenAngle);
			}
			
			if(DoorType == doorType.AUTOMATIC){
				if(openDir == OpenDirection.x)
					setLocal(doorBody, "x", -OpenDist);
				if(openDir == OpenDirection.y)
					setLocal(doorBody, "y", -OpenDist);
				if(openDir == OpenDirection.z)
					setLocal(doorBody, "z", -OpenDist);
			}
			
			if(DoorType == doorType.DOUBLE_AUTOMATIC){
				if(openDir == OpenDirection.x){
					setLocal(LeftDoor, "x", -OpenDist);
					setLocal(RightDoor, "x", OpenDist);
				}
				if(openDir == OpenDirection.y){
					setLocal(LeftDoor, "y", -OpenDist);
					setLocal(RightDoor, "y", OpenDist);
				}
				if(openDir == OpenDirection.z){
					setLocal(LeftDoor, "z", -OpenDist);
					setLocal(RightDoor, "z", OpenDist);
				}
			}
		}
		opened = false;
	}

	/// <summary>
	/// Works on world eulerAngles and adds angle to one axis. An unknown axis logs a message and
	/// writes the same angles back.
	/// </summary>
	public void setEuler(string axis, float angle){
		var x = transform.eulerAngles.x;
		var y = transform.eulerAngles.y;
		var z = transform.eulerAngles.z;

		switch(axis){
			case "x":
				x = transform.eulerAngles.x + angle;
				break;
			case "y":
				y = transform.eulerAngles.y + angle;
				break;
			case "z":
				z = transform.eulerAngles.z + angle;
				break;
			default:
				Debug.Log("DoorScript|setEuler: case default occurred");
				break;
		}
		transform.eulerAngles = new Vector3(x, y, z);
	}

	/// <summary>
	/// Adds dist to one local axis of obj. An unknown axis logs a message and leaves the position
	/// unchanged.
	/// </summary>
	public void setLocal(GameObject obj, string axis, float dist){
		var x = obj.transform.localPosition.x;
		var y = obj.transform.localPosition.y;
		var z = obj.transform.localPosition.z;

		switch(axis){
			case "x":
				x = obj.transform.localPosition.x + dist;
				break;
			case "y":
				y = obj.transform.localPosition.y + dist;
				break;
			case "z":
				z = obj.transform.localPosition.z + dist;
				break;
			default:
				Debug.Log("DoorScript|setLocal: case default occurred");
				break;
		}
		obj.transform.localPosition = new Vector3(x, y, z);
	}

	/// <summary>
	/// Sets opened after the move so that the testPosition guards and the key-press reporting see
	/// the new state.
	/// </summary>
	public void Open(bool open){
		SFSaction(open);
		opened = open;
	}
}
