/*
 * Spins the assigned RectTransform around Z each frame at rotateSpeed degrees per second, in the
 * negative direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingIconMover : MonoBehaviour
{
    [SerializeField] private RectTransform rect;
    [SerializeField] private float rotateSpeed;

    private void Update()
    {
        Spin();
    }

    private void Spin()
    {
        rect.Rotate(0f, 0f, -rotateSpeed * Time.deltaTime);
    }
}
