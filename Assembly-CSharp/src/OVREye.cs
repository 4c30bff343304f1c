/*
 * Eye indices: Left 0, Right 1, Count 2; Center is -1.
 */
using UnityEngine;

// Eye enum
public enum OVREye
{
	Center = -1,
    Left = 0,
    Right = 1,
    Count = 2
}
