using UnityEngine;

/// <summary>
/// object to attach to pose objects so we can easily reference them in our library
/// for non-asset bundle version
/// </summary>
[System.Serializable]
public class Pose
{
    [SerializeField]
    private string name;
    [SerializeField]
    private Transform root;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }  

    public Transform Root
    {
        get { return root; }
        set { root = value; }
    }
}
