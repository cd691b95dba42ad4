/*
 * Lets a slingshot model set its local rotation from Euler angles.
 */
using UnityEngine;

public class Slingshot_model : MonoBehaviourEx
{
    public Vector3 angles = Vector3.zero;

    public void RotateTo(Vector3 angles)
    {
        // Starts from identity, so the result equals Quaternion.Euler(angles) instead of being
        // added to the previous rotation.
        transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
        Quaternion quaternion = Quaternion.Euler(angles);
        transform.localRotation = quaternion * transform.localRotation;
    }
}
