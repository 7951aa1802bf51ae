/*
 * Mouse look of the first-person player: Mouse X turns the player's body about the up axis, Mouse Y
 * pitches the camera, never past straight up or straight down. The cursor stays locked and hidden
 * while it runs.
 */
using UnityEngine;

public class playerLook : MonoBehaviour
{
    //Inputs do rato
    public string mouseXInputName = "Mouse X";
    public string mouseYInputName = "Mouse Y";
    //Graus por segundo
    public float mouseSensitivity = 150f;

    //Corpo do player que roda com o Mouse X
    public Transform playerBody;

    //Inclinacao atual da camera
    private float xAxisClamp;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void Update()
    {
        float mouseX = Input.GetAxis(mouseXInputName) * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis(mouseYInputName) * mouseSensitivity * Time.deltaTime;

        playerBody.Rotate(0f, mouseX, 0f, Space.Self);

        //-90 olha para cima, 90 para baixo
        xAxisClamp = Mathf.Clamp(xAxisClamp - mouseY, -90f, 90f);
        transform.rotation = playerBody.rotation * Quaternion.Euler(xAxisClamp, 0f, 0f);
    }
}
