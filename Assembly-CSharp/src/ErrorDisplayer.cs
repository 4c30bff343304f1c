/*
 * Component holding a TextMeshPro 3D text reference assigned in the inspector.
 */
using UnityEngine;
using TMPro;


public class ErrorDisplayer : MonoBehaviour
{

    public TextMeshPro Text3d;

}
