/*
 * Empty component whose Start only calls the public, empty Init.
 */
using UnityEngine;

public class TemplateScript : MonoBehaviour
{
    void Start()
    {
        Init();
    }
    public void Init()
    {
    }
}
