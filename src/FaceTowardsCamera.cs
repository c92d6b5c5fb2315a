/*
 * Each frame, turns the object's forward axis toward the main camera's position.
 */
using UnityEngine;

public class FaceTowardsCamera : MonoBehaviour {
    void Update() {
        transform.LookAt(Camera.main.transform.position);
    }
}
