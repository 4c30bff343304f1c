/*
 * On Awake, renames its GameObject to "Ribbon" regardless of the name it was created with.
 */
using UnityEngine;

public class Ribbon : MonoBehaviour
{
    void Awake()
    {
        name = "Ribbon";
    }
}
