/*
 * Mouse look: the cursor is locked and hidden, horizontal mouse motion yaws the Player body, and
 * vertical motion pitches this transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLook : MonoBehaviour
{
    public Transform Player;
    public float sensitivity;

    private float xRotation;

    private void Awake()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    private void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * sensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * sensitivity * Time.deltaTime;

        // Subtracting makes moving the mouse up look up; the running total is clamped to plus or
        // minus 60 degrees.
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -60f, 60f);

        // Yaw goes on the body so movement follows the view; pitch stays local so only this
        // transform tilts.
        Player.Rotate(Vector3.up * mouseX);
        transform.localRotation = Quaternion.Euler(xRotation, 0, 0);
    }
}
