/*
 * Drives this transform from the vertical and horizontal input axes: it moves along local z and
 * turns about y, both scaled per second. E.g. full forward at speed 10 moves 0.2 units in a 0.02 s
 * frame.
 */
using UnityEngine;

public class CharacterControl : MonoBehaviour {

    public float speed = 10.0f;
    public float rotationSpeed = 100.0f;
    
    // Update is called once per frame
    void Update () {
        float translation = Input.GetAxis("Vertical") * speed;
        float rotation = Input.GetAxis("Horizontal") * rotationSpeed;


        translation *= Time.deltaTime;
        rotation *= Time.deltaTime;
        
        transform.Translate(0, 0, translation);
        transform.Rotate (0, rotation, 0);
    }
}
