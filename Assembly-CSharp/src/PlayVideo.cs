/*
 * Declares an empty MonoBehaviour named PlayVideo with no members.
 */
using UnityEngine;
using UnityEngine.Networking;



public class PlayVideo : MonoBehaviour 
{

}
