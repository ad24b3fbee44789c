/*
 * Each frame, turns the object to face along the line from the main camera through it, then scales
 * the rotation's x, y and z components by trackingAxes.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{

    private Quaternion lookRotation;
    public Vector3 trackingAxes = new Vector3(0f, 1f, 0f);

    private void Update()
    {
        //Find the rotation towards the camera
        lookRotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);

        //Ignore the unneccessary axes
        lookRotation.x = trackingAxes.x * lookRotation.x;
        lookRotation.y = trackingAxes.y * lookRotation.y;
        lookRotation.z = trackingAxes.z * lookRotation.z;

        transform.rotation = lookRotation;
    }
}
