/*
 * Orbit camera rig. While camPoint has a child, horizontal input yaws this transform and vertical
 * input pitches camRotationXPoint, each clamped to its own range, and camPoint keeps looking at
 * centerPoint. Set either jumps to given angles or turns to face a target transform.
 */
using UnityEngine;
using LanleTix;

public class FinalCameraController : MonoBehaviour {

    public Vector2 camPointXClamp;
    public Vector2 camPointYClamp;

    public Transform camPoint;
    public Transform camRotationXPoint;

    public Transform centerPoint;

    public float hMult;
    public float vMult;

    void Update()
    {
        if(camPoint.childCount > 0)
        {
            float h = JoyfulInput.GetAxis("Horizontal") * hMult;
            float v = JoyfulInput.GetAxis("Vertical") * vMult;

            transform.Rotate(0, h, 0, Space.World);
            camRotationXPoint.Rotate(v, 0, 0, Space.World);

            Vector3 eulerRot = transform.localRotation.eulerAngles;
            // Angles are clamped with Utils.ClampAngle after each rotation, so input cannot push
            // the rig past the configured limits.
            eulerRot.y = Utils.ClampAngle(eulerRot.y, camPointYClamp.x, camPointYClamp.y);
            transform.localRotation = Quaternion.Euler(eulerRot);

            Vector3 eulerRot2 = camRotationXPoint.localRotation.eulerAngles;
            eulerRot2.x = Utils.ClampAngle(eulerRot2.x, camPointXClamp.x, camPointXClamp.y);
            camRotationXPoint.localRotation = Quaternion.Euler(eulerRot2);
            camPoint.LookAt(centerPoint);
        }
    }

    public void Set(Transform trans)
    {
        // The target is moved into the parent's space and flattened onto the horizontal plane. Its
        // signed angle from the back axis, negated, becomes the yaw, and the pitch is fixed at 30.
        Vector3 localPosOfObject = transform.parent.InverseTransformPoint(trans.position);
        localPosOfObject.y = 0;
        float localAngle = Utils.AngleBetweenVectorsSigned(localPosOfObject, Vector3.back);
        Set(30, -localAngle);
    }


    public void Set(float xRot, float yRot)
    {
        Vector3 eulerRot = transform.localRotation.eulerAngles;
        eulerRot.y = Utils.ClampAngle(yRot, camPointYClamp.x, camPointYClamp.y);
        transform.localRotation = Quaternion.Euler(eulerRot);

        Vector3 eulerRot2 = camRotationXPoint.localRotation.eulerAngles;
        eulerRot2.x = Utils.ClampAngle(xRot, camPointXClamp.x, camPointXClamp.y);
        camRotationXPoint.localRotation = Quaternion.Euler(eulerRot2);
    }
}
