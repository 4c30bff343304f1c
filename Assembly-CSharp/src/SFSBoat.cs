/*
 * On start, places the object referenced by bomb from its entry in the simulation room's shared
 * "Vehicles" variable. If that read fails, it publishes a new entry built from this object's own
 * transform. It then parses a unit number from the root object's name and shows it on number
 * meshes under the root's UnitNumbers child, choosing Center, Left/Right or F-named slots by digit
 * count. The two steps sit in separate try blocks, so a failure in the first does not stop the
 * number display, and a failure in the second is only logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFSBoat : MonoBehaviour {

	/// <summary>
	/// The object whose stored pose is restored; its name is the key of its entry inside
	/// "Vehicles".
	/// </summary>
	public GameObject bomb;
	// Use this for initialization
	void Start () {
        // Read once and used by both the read path and the fallback write.
        Sfs2X.Entities.Room ourRoom = Global.SimulationRoom;

        //find the starting location of the boat
        try
        {
            // Casts the room variable's object value to SFSObject, then takes the child keyed by
            // bomb's name. A missing variable or entry makes this line or the reads below throw,
            // which routes to the catch.
            Sfs2X.Entities.Data.SFSObject boat_send = (Sfs2X.Entities.Data.SFSObject)((Sfs2X.Entities.Data.SFSObject)ourRoom.GetVariable("Vehicles").GetSFSObjectValue()).GetSFSObject(bomb.transform.name);
            Vector3 bombPossition =  new Vector3(0, 0, 0);
            // Read as floats, matching the PutFloat writes in the fallback below.
            bombPossition.x = boat_send.GetFloat("px");
            bombPossition.y = boat_send.GetFloat("py");
            bombPossition.z = boat_send.GetFloat("pz");

            // Stored angles are Euler degrees, rebuilt into a rotation from the same x, y, z
            // values that were saved.
            Quaternion rotation = Quaternion.Euler(boat_send.GetFloat("rx"), boat_send.GetFloat("ry"), boat_send.GetFloat("rz"));
            // Applied only after all six values were read, so a failed read leaves bomb's
            // transform unchanged.
            bomb.transform.position = bombPossition;
            bomb.transform.rotation = rotation;
        }
        catch (System.Exception e)
        {
            //Failed to find initial bomb starting position, set initial starting location to that of the vehicle.
            Debug.Log("error in Sfsboat @ line 43. error: " + e.ToString());

            //get previous boat variables
            Sfs2X.Entities.Data.SFSObject startpos = (Sfs2X.Entities.Data.SFSObject)((Sfs2X.Entities.Data.SFSObject)ourRoom.GetVariable("Vehicles").GetSFSObjectValue());
            //Create new data to replace previous boat variables
            List<Sfs2X.Entities.Variables.RoomVariable> rmVariables = new List<Sfs2X.Entities.Variables.RoomVariable>();
            Sfs2X.Entities.Data.SFSObject TData = new Sfs2X.Entities.Data.SFSObject();

            // Records which player wrote the entry.
            TData.PutInt("userID", Global.PlayerId);
            TData.PutFloat("px", this.transform.position.x);
            TData.PutFloat("py", this.transform.position.y);
            TData.PutFloat("pz", this.transform.position.z);

            // Angles in degrees, the form the read path passes to Quaternion.Euler.
            TData.PutFloat("rx", this.transform.rotation.eulerAngles.x);
            TData.PutFloat("ry", this.transform.rotation.eulerAngles.y);
            TData.PutFloat("rz", this.transform.rotation.eulerAngles.z);

            // Direction, rpm and wheels start at zero, and full starts false, in the new entry.
            TData.PutFloat("dx", 0);
            TData.PutFloat("dy", 0);
            TData.PutFloat("dz", 0);

            TData.PutFloat("rpm", 0);
            TData.PutFloat("wheels", 0);

            TData.PutBool("full", false);
            TData.PutUtfString("name", this.transform.name);

            // Adding the entry into the existing object keeps the other vehicles' entries, because
            // the whole object is sent back as the new "Vehicles" value. The key is bomb's name,
            // while the "name" field holds this object's name.
            startpos.PutSFSObject(bomb.transform.name, TData);

            //if you have permission to change the room variables  
            rmVariables.Add(new Sfs2X.Entities.Variables.SFSRoomVariable("Vehicles", startpos));
            // bomb's transform is not moved here; the published pose only reaches readers of the
            // room variable.
            Global.SendRoomVariableRequest(rmVariables, Global.SimulationRoom);
        }

        //find out what unit number this vehicle is and display it.
        try
        {
            // Expects space-separated words, with the number as the second word, or as the third
            // when the first word is "CopCar". A root named "X 7" gives ["X","7"] and unit number
            // 7.
            string[] VehicleType = this.transform.root.name.Split(' ');
            int UnitNumber = 0;
            if (VehicleType[0] == "CopCar")
            {
                // A missing word or non-numeric text throws here, and the catch skips the whole
                // display.
                UnitNumber = int.Parse(VehicleType[2]);
            }
            else
            {
                UnitNumber = int.Parse(VehicleType[1]);
            }


            List<int> UnitNumberDigits = new List<int>();

            // Peels digits from the lowest: 342 adds 2, 4, 3 while dividing down to 34, 3, 0. Zero
            // or a negative number adds nothing and leaves the list empty.
            while (UnitNumber > 0)
            {
                UnitNumberDigits.Add(UnitNumber % 10);
                UnitNumber /= 10;
            }

            // Reversed so index 0 holds the most significant digit: [2,4,3] becomes [3,4,2].
            UnitNumberDigits.Reverse();

            //meshes are the number to the digit
            if (UnitNumberDigits.Count == 1)
            {
                // The asset path is built from the digit; for example, digit 7 loads
                // "UnitNumberMeshes/UnitNumber7".
                Mesh UnitNumber0 = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[0]);
                // Each of the B, R, L and F groups has a Center slot, a Left/Right pair and an
                // F-named Left/Right pair. A single digit is drawn only in the four Center slots.
                GameObject.Find(this.transform.root.name + "/UnitNumbers/BCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/RCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/LCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/FCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;

                // GameObject.Find takes the full hierarchy path under the root, so each slot must
                // be active and named exactly as written here.
                GameObject NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/BLeft");
                GameObject NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/BRight");
                // Disabling the renderer keeps the slot object but stops it drawing.
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/RLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/RRight");
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/LLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/LRight");
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/FLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/FRight");
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;

                // The F-named pairs are hidden too, so only the Center slots show.
                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFRight");
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFRight");
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFRight");
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFRight");
                NumberOne.GetComponent<MeshRenderer>().enabled = false;
                NumberTwo.GetComponent<MeshRenderer>().enabled = false;
            }
            //we have two number labels (unit number: 10,34,81,53,etc.)
            else if (UnitNumberDigits.Count == 2)
            {
                //disable the center Unit number labels
                GameObject.Find(this.transform.root.name + "/UnitNumbers/BCenter").GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/RCenter").GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/LCenter").GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/FCenter").GetComponent<MeshRenderer>().enabled = false;

                //load our number meshes
                Mesh UnitNumber0 = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[0]);
                Mesh UnitNumber1 = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[1]);

                //assign them to our transform
                GameObject NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/BLeft");
                GameObject NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/BRight");
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber0;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber1;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/RLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/RRight");
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber0;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber1;
                
                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/LLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/LRight");
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber0;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber1;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/FLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/FRight");
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber0;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber1;
                
                // The F-named pairs are not used for two digits and are hidden.
                GameObject TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFLeft");
                GameObject TextDisable2 = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFRight");
                TextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable2.GetComponent<MeshRenderer>().enabled = false;

                TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFLeft");
                TextDisable2 = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFRight");
                TextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable2.GetComponent<MeshRenderer>().enabled = false;
                
                TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFLeft");
                TextDisable2 = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFRight");
                TextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable2.GetComponent<MeshRenderer>().enabled = false;

                TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFLeft");
                TextDisable2 = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFRight");
                TextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable2.GetComponent<MeshRenderer>().enabled = false;
            }
            else if (UnitNumberDigits.Count == 3)
            {
                // Three digits put the middle digit in Center and the first and last digits in
                // Left and Right, so 342 shows 3, 4, 2.
                Mesh UnitNumber0 = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[1]);
                GameObject.Find(this.transform.root.name + "/UnitNumbers/BCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/RCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/LCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;
                GameObject.Find(this.transform.root.name + "/UnitNumbers/FCenter").GetComponent<MeshFilter>().mesh = UnitNumber0;

                Mesh UnitNumber1 = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[0]);
                Mesh UnitNumber2 = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[2]);

                GameObject NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/BLeft");
                GameObject NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/BRight");
                // Translate moves along the object's local axes by default. The B pair is moved
                // 0.11 units toward each other relative to its current position, so the three
                // digits sit closer together.
                NumberOne.transform.Translate(Vector3.right * 0.11f);
                NumberTwo.transform.Translate(Vector3.left * 0.11f);
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber1;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber2;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/RLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/RRight");
                // The R and L pairs move inward by a smaller 0.04; the F pair is not moved.
                NumberOne.transform.Translate(Vector3.right * 0.04f);
                NumberTwo.transform.Translate(Vector3.left * 0.04f);
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber1;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber2;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/LLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/LRight");
                NumberOne.transform.Translate(Vector3.right * 0.04f);
                NumberTwo.transform.Translate(Vector3.left * 0.04f);
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber1;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber2;

                NumberOne = GameObject.Find(this.transform.root.name + "/UnitNumbers/FLeft");
                NumberTwo = GameObject.Find(this.transform.root.name + "/UnitNumbers/FRight");
                NumberOne.GetComponent<MeshFilter>().mesh = UnitNumber1;
                NumberTwo.GetComponent<MeshFilter>().mesh = UnitNumber2;

                // The F-named pairs stay hidden for three digits as well.
                GameObject NumberTwoTextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFLeft");
                GameObject TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFRight");
                NumberTwoTextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable.GetComponent<MeshRenderer>().enabled = false;

                NumberTwoTextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFLeft");
                TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFRight");
                NumberTwoTextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable.GetComponent<MeshRenderer>().enabled = false;

                NumberTwoTextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFLeft");
                TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFRight");
                NumberTwoTextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable.GetComponent<MeshRenderer>().enabled = false;

                NumberTwoTextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFLeft");
                TextDisable = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFRight");
                NumberTwoTextDisable.GetComponent<MeshRenderer>().enabled = false;
                TextDisable.GetComponent<MeshRenderer>().enabled = false;
                
            }
            else
            {
                // Reached for four or more digits and for an empty digit list. With four or more
                // digits only the first three are used, so 1234 shows 2 in Center and 1 and 3 on
                // the F-named pairs. An empty list throws at this index and the catch logs it.
                Mesh UNCenter = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[1]);

                Mesh UNLeft = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[0]);
                Mesh UNRight = (Mesh)Resources.Load("UnitNumberMeshes/UnitNumber" + UnitNumberDigits[2]);



                GameObject BCen = GameObject.Find(this.transform.root.name + "/UnitNumbers/BCenter");
                GameObject RCen = GameObject.Find(this.transform.root.name + "/UnitNumbers/RCenter");
                GameObject LCen = GameObject.Find(this.transform.root.name + "/UnitNumbers/LCenter");
                GameObject FCen = GameObject.Find(this.transform.root.name + "/UnitNumbers/FCenter");

                BCen.GetComponent<MeshFilter>().mesh = UNCenter;
                RCen.GetComponent<MeshFilter>().mesh = UNCenter;
                LCen.GetComponent<MeshFilter>().mesh = UNCenter;
                FCen.GetComponent<MeshFilter>().mesh = UNCenter;

                // The plain Left/Right pairs are hidden in this case; the outer digits go to the
                // F-named pairs instead.
                GameObject BLeft = GameObject.Find(this.transform.root.name + "/UnitNumbers/BLeft");
                GameObject BRight = GameObject.Find(this.transform.root.name + "/UnitNumbers/BRight");

                BLeft.GetComponent<MeshRenderer>().enabled = false;
                BRight.GetComponent<MeshRenderer>().enabled = false;


                GameObject RLeft = GameObject.Find(this.transform.root.name + "/UnitNumbers/RLeft");
                GameObject RRight = GameObject.Find(this.transform.root.name + "/UnitNumbers/RRight");

                RLeft.GetComponent<MeshRenderer>().enabled = false;
                RRight.GetComponent<MeshRenderer>().enabled = false;

                GameObject LLeft = GameObject.Find(this.transform.root.name + "/UnitNumbers/LLeft");
                GameObject LRight = GameObject.Find(this.transform.root.name + "/UnitNumbers/LRight");

                LLeft.GetComponent<MeshRenderer>().enabled = false;
                LRight.GetComponent<MeshRenderer>().enabled = false;


                GameObject FLeft = GameObject.Find(this.transform.root.name + "/UnitNumbers/FLeft");
                GameObject FRight = GameObject.Find(this.transform.root.name + "/UnitNumbers/FRight");

                FLeft.GetComponent<MeshRenderer>().enabled = false;
                FRight.GetComponent<MeshRenderer>().enabled = false;

                GameObject BLeftT = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFLeft");
                GameObject BRightT = GameObject.Find(this.transform.root.name + "/UnitNumbers/BFRight");

                // The first digit goes on the left slot of each F-named pair and the third digit
                // on the right slot.
                BLeftT.GetComponent<MeshFilter>().mesh = UNLeft;
                BRightT.GetComponent<MeshFilter>().mesh = UNRight;


                GameObject RLeftT = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFLeft");
                GameObject RRightT = GameObject.Find(this.transform.root.name + "/UnitNumbers/RFRight");

                RLeftT.GetComponent<MeshFilter>().mesh = UNLeft;
                RRightT.GetComponent<MeshFilter>().mesh = UNRight;


                GameObject LLeftT = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFLeft");
                GameObject LRightT = GameObject.Find(this.transform.root.name + "/UnitNumbers/LFRight");

                LLeftT.GetComponent<MeshFilter>().mesh = UNLeft;
                LRightT.GetComponent<MeshFilter>().mesh = UNRight;


                GameObject FLeftT = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFLeft");
                GameObject FRightT = GameObject.Find(this.transform.root.name + "/UnitNumbers/FFRight");

                FLeftT.GetComponent<MeshFilter>().mesh = UNLeft;
                FRightT.GetComponent<MeshFilter>().mesh = UNRight;
            }
        }
        catch (System.Exception e)
        {
            // Only logged; meshes and positions changed before the failure stay as they are.
            Debug.Log("error in sfsboat @ line 274. error: " + e.ToString());

        }
    }

}
