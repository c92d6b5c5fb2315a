/*
 * Each frame, turns the object so its up axis points away from the hex world's center, keeping
 * forward as close as possible to its current heading.
 */
using UnityEngine;

public class FaceWorldUp : MonoBehaviour {

    void Update() {
        Vector3 center = HexWorld.Instance.GetWorldCenter();
        Vector3 up = transform.position - center;
        up.Normalize();

        Vector3 fwd = transform.rotation * Vector3.forward;
        fwd.Normalize();
        // The two cross products project forward onto the plane at right angles to up.
        Vector3 tan = Vector3.Cross(up, fwd);
        tan.Normalize();
        fwd = Vector3.Cross(tan, up);
        fwd.Normalize();
        transform.rotation = Quaternion.LookRotation(fwd, up);
    }
}
