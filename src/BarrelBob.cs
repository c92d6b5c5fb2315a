/*
 * Makes an object bob up and down and rock about z around its starting local pose, each motion on
 * its own cosine loop; pressing the object pauses both motions.
 */
using UnityEngine;

public class BarrelBob : MonoBehaviour
{
    private Transform m_Transform;
    private Vector3 m_StartPosition;
    private Vector3 m_StartRotation;
    public float TranslationalLoopTime = 1f;
    public float TranslationalMagnitude = 5f;
    public float AngularLoopTime = 1f;
    public float AngularMagnitude = 20f;
    public float TranslationalTimeOffset = 0f;
    public float AngularTimeOffset = 0f;

    public void Awake()
    {
        m_Transform = this.transform;
        m_StartPosition = m_Transform.localPosition;
        m_StartRotation = m_Transform.localEulerAngles;
    }

    public void Update()
    {
        // Set Translation
        Vector3 translation = m_StartPosition;
        // Half the magnitude is applied on each side, so a magnitude of 5 gives a total swing of 5
        // units centred on the start.
        float translationalMagnitude = TranslationalMagnitude * 0.5f;
        // Maps the cosine into 0..1. With loop time 1 and offset 0 the value is 1 at time 0, so
        // the object starts at the low end. The offset is added in radians, not seconds.
        float translationalValue = (Mathf.Cos(Time.time * Mathf.PI * 2f / TranslationalLoopTime + TranslationalTimeOffset) + 1f) * 0.5f;
        translation.y = Mathf.Lerp(m_StartPosition.y + translationalMagnitude, m_StartPosition.y - translationalMagnitude, translationalValue);
        m_Transform.localPosition = translation;
        
        //Set Rotation
        Vector3 rotation = m_StartRotation;
        float angularMagnitude = AngularMagnitude * 0.5f;
        float angularValue = (Mathf.Cos(Time.time * Mathf.PI * 2f / AngularLoopTime + AngularTimeOffset) + 1f) * 0.5f;
        rotation.z = Mathf.Lerp(rotation.z + angularMagnitude, rotation.z - angularMagnitude, angularValue);
        m_Transform.localEulerAngles = rotation;
    }

    void OnPress(bool isPressed)
    {
        // Disabling the component stops Update, which freezes the pose until release re-enables
        // it.
        this.enabled = !isPressed;
    }
}
