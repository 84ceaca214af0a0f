/*
 * Turns this object toward target each late update, slerping a fraction damping × deltaTime of the
 * way, and freezes rigidbody rotation at start so physics does not fight it.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
    public Transform target;
    float damping = 6.0f;
    bool smooth = true;

    void LateUpdate()
    {
        if (target)
        {
            if (smooth)
            {
                Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
            }
            else
            {
                transform.LookAt(target);
            }
        }
    }

    void Start()
    {
        // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }
}
