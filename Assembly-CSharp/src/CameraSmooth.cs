/*
 * Moves a vehicle seat camera between sitting at a seat anchor and following that anchor freely.
 * OnPlayerEnter finds the anchor by name (DriveCamSpot or PassCamSpot) if it is unset, swaps the
 * driver's vehicle meshes for a clone mesh, and unparents the camera. LateUpdate then copies the
 * anchor's pose every frame. OnPlayerExit restores the meshes and reparents the camera at the
 * anchor's origin.
 */
using UnityEngine;

public class CameraSmooth : MonoBehaviour
{
    public enum CameraType
    {
        DRIVER,
        PASSENGER
    }
    public Transform targetTransform;
    [SerializeField] CameraType camera;
    [SerializeField] float lerpSpeed;
    [SerializeField] GameObject mesh;
    [SerializeField] GameObject cloneMesh;
    
    void LateUpdate()
    {
        Lerp();
    }

    public void OnPlayerEnter()
    {
        switch (camera)
        {
            case CameraType.DRIVER:
                // The lookup runs if any of the three driver refs is missing and reassigns all
                // three. The anchor is a child of the parent, Meshes hangs off the grandparent,
                // and Clone Mesh is this object's own child.
                if (targetTransform == null || mesh == null || cloneMesh == null)
                {
                    targetTransform = gameObject.transform.parent.Find("DriveCamSpot");
                    mesh = gameObject.transform.parent.gameObject.transform.parent.Find("Meshes").gameObject;
                    cloneMesh = gameObject.transform.Find("Clone Mesh").gameObject;
                }

                cloneMesh.SetActive(true);
                mesh.SetActive(false);
                break;
            case CameraType.PASSENGER:
                if (targetTransform == null)
                {
                    targetTransform = gameObject.transform.parent.Find("PassCamSpot");
                }
                break;
            default:
                break;
        }

        if (gameObject.transform.parent != null)
        {
            gameObject.transform.parent = null;
            // A zero scale after unparenting is reset to one so the object and its children are
            // not collapsed.
            if (gameObject.transform.localScale == Vector3.zero)
            {
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

    }

    public void OnPlayerExit()
    {
        switch (camera)
        {
            case CameraType.DRIVER:

                cloneMesh.SetActive(false);
                mesh.SetActive(true);

                break;

            default:
                break;
        }

        // Without an anchor the camera stays where it is, unparented.
        if (targetTransform != null)
        {
            gameObject.transform.parent = targetTransform;
            gameObject.transform.localPosition = Vector3.zero;
            if (gameObject.transform.localScale == Vector3.zero)
            {
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    private void Lerp()
    {
        // With t fixed at 1, Vector3.Lerp and Quaternion.Lerp return the target values, so the
        // camera snaps to the anchor's pose each frame; the serialised lerpSpeed is overwritten
        // here.
        lerpSpeed = 1.0f;

        // This needs targetTransform to be set; until then there is nothing to follow.
        if (targetTransform == null)
        {
            return;
        }
        Vector3 position = Vector3.Lerp(gameObject.transform.position, targetTransform.position, lerpSpeed);
        Quaternion rotation = Quaternion.Lerp(gameObject.transform.rotation, targetTransform.rotation, lerpSpeed);

        gameObject.transform.position = position;
        gameObject.transform.rotation = rotation;
    }
}
