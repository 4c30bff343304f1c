/*
 * World-space indicator whose text and sprite are coloured and placed through Init and turned
 * toward the player's face point every frame.
 */
using UnityEngine;
using TMPro;

public class IndicatorContextHandler : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI indicatorText;

    [SerializeField]
    private SpriteRenderer indicatorSpriteRenderer;

    private void Update()
    {
        FacePlayer();
    }

    public void Init(Color _color, Vector3 _offset, Vector3 _newScale, string _text = "", Sprite _sprite = null)
    {
        transform.localScale = _newScale;
        indicatorText.color = _color; 
        // Reading material gives this renderer its own material copy, so the colour affects only
        // this indicator.
        indicatorSpriteRenderer.material.SetColor("_Color", _color);

        // The offset is added to the current position, so each Init call moves the indicator
        // further.
        transform.position = transform.position + _offset;
        indicatorText.text = _text;

        // A null sprite leaves the current sprite in place.
        if(_sprite != null) {
            indicatorSpriteRenderer.sprite = _sprite;
        }
    }

    void FacePlayer()
    {
        transform.LookAt(MyPlayer.GetFacePoint());
    }

}
