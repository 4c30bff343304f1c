/*
 * Binds this object's RawImage to the first RenderTextureReducer found with the same type. It
 * joins that reducer's update list so later resizes reach it, then shows the current texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReducerReference : MonoBehaviour
{
    public RenderTextureReducer.Type type;

    RawImage image {
        get {
            return GetComponent<RawImage>();
        }
    }
    RenderTextureReducer parent;

    void Start() {
        var rs = FindObjectsOfType<RenderTextureReducer>();
        foreach (var r in rs) {
            if (r.type == type) {
                parent = r;
                parent.ToUpdate.Add(GetComponent<RawImage>());
                break;
            }    
        }
        image.texture = parent.cam.targetTexture;
    }
}
