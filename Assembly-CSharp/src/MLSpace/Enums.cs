/*
 * Body part indices 0 to 10, BODY_PART_COUNT at 11 and None at 12, plus a parameterless callback
 * delegate.
 */
using UnityEngine;

namespace MLSpace
{
	// body parts
	public enum BodyParts
	{
		Spine = 0,
		Chest = 1,
		Head = 2,
		LeftShoulder = 3,
		RightShoulder = 4,
		LeftElbow = 5,
		RightElbow = 6,
		LeftHip = 7,
		RightHip = 8,
		LeftKnee = 9,
		RightKnee = 10,
		BODY_PART_COUNT = 11,
		None = BODY_PART_COUNT + 1
	}

	public delegate void VoidFunc();
}
