/*
 * Each frame, when the Oculus flag is set and both transforms are assigned, moves the cylinder
 * onto the head bone's position.
 */
using UnityEngine;

public class HeadFollower : MonoBehaviour
{
	public Transform headBone;
	public Transform cylinder;

	void Start ()
	{
	}

	void Update ()
	{

		if (Global.Oculus && headBone != null && cylinder != null)
		{
			cylinder.transform.position = headBone.transform.position;
		}
		
	}

	void LateUpdate ()
	{

	}
}
