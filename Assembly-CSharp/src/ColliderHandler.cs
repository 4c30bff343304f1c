/*
 * Forwards trigger enter and exit events from player-tagged colliders to a CloseHandler, labelled
 * with whether this sphere is the inner or the outer zone. Start scales the object uniformly to
 * the matching Global scale, so the zone size comes from Global rather than from the scene.
 */
using UnityEngine;

public class ColliderHandler : MonoBehaviour
{
    public enum Event { ENTER, EXIT };
    public enum ColliderType { INTERIOR, EXTERIOR };
    public ColliderType colliderType;
    public CloseHandler handler;
    public bool trigger;

    private void Start()
    {
        SphereCollider col = GetComponent<SphereCollider>();

        if (colliderType == ColliderType.EXTERIOR) {
            gameObject.transform.localScale = new Vector3(Global.exteriorColliderScale, Global.exteriorColliderScale, Global.exteriorColliderScale);
        }
        else if (colliderType == ColliderType.INTERIOR) {
            gameObject.transform.localScale = new Vector3(Global.interiorColliderScale, Global.interiorColliderScale, Global.interiorColliderScale);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only objects tagged Player are forwarded, and the PlayerBase is read from that same
        // collider.
        if (other.CompareTag("Player")) {
            PlayerBase player = other.GetComponent<PlayerBase>();
            TriggerEvent(Event.ENTER, colliderType, player);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player")) {
            PlayerBase player = other.GetComponent<PlayerBase>();
            TriggerEvent(Event.EXIT, colliderType, player);
        }
    }

    private void TriggerEvent(Event _event, ColliderType _colliderType, PlayerBase _player)
    {
        handler.OnTriggerEvent(_event, _colliderType, _player);
    }
}
