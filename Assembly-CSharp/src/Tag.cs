/*
 * Renames its GameObject to "Tag" when the component awakes.
 */
using UnityEngine;

public class Tag : MonoBehaviour
{
    private void Awake()
    {
        name = "Tag";
    }
}
