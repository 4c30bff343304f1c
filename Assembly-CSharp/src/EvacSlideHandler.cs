/*
 * Rotates a slide from startRot toward endRot every frame from Start until ground detection clears
 * isDeploying.
 */
using UnityEngine;

public class EvacSlideHandler : MonoBehaviour
{
    public bool isDeploying;

    [SerializeField]
    private Vector3 startRot;
    [SerializeField]
    private Vector3 endRot;
    [SerializeField]
    private float lerpSpeed;
    [SerializeField]
    private float timeCount;

    private void Start()
    {
        isDeploying = true;
        timeCount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (isDeploying) {
            Slerp();
        }
    }

    void Slerp()
    {
        // Slerp clamps t to 0..1, so with lerpSpeed 0.5 the slide reaches endRot after 2 s and
        // holds there.
        gameObject.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(startRot), Quaternion.Euler(endRot), timeCount * lerpSpeed);
        timeCount = timeCount + Time.deltaTime;
    }
}
