using UnityEngine;

/// <summary>
/// component which will be put on the element a new camera object will be spawned as
/// its parent is the player avatar, so if the main camera constantly needs to be called
/// or set to which ever object is getting viewed, it needs to be done here because any
/// change to player camera manager screws up the whole mirror stuff and if you disable them
/// in the player script the mirrored movement between player and client gets all screwey
/// as well.
/// </summary>
public class ActivateCameraSlave : MonoBehaviour
{
    private MyPlayer parent;
    private Player parentClone;

    [SerializeField]
    private GameObject camMenu;

    private void Start()
    {
        // Either a MyPlayer or a Player parent may be present, and each gets its own teardown.
        parent = GetComponentInParent<MyPlayer>();
        parentClone = GetComponentInParent<Player>();

        if (parent != null)
        {
            parent.CameraSlave = true;
            Destroy(parent.compass.GetComponent<FlareLayer>());
            // The compass camera is removed so only the spectator camera renders.
            Destroy(parent.compass.GetComponent<Camera>());

            parent.controller.enabled = false;
            parent.ClearScreen();
            camMenu.SetActive(true);

            DestroyAvatar();
        }

        if(parentClone != null)
        {
            // The collider and body are removed so the spectating clone takes no physical part in
            // the scene.
            Destroy(GetComponentInParent<BoxCollider>());
            Destroy(GetComponentInParent<Rigidbody>());
            DestroyAvatar();
        }
    }

    private void DestroyAvatar()
    {
        foreach(Transform t in transform)
        {
            // Children are matched by exact name; only "CamMenu" survives the avatar teardown.
            if(t.name != "CamMenu")
            {
                Destroy(t.gameObject);
            }
        }
    }
}
