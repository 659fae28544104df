/*
 * First-person controller that turns input into CharacterController movement each frame.
 * Horizontal speed is rebuilt from the axes, while vertical speed carries over between frames for
 * jumping and gravity. The mouse pitches the camera and yaws the body, and crouching swaps the
 * controller height and both speeds. The rifle reads movementCheck and the keys, and the weapon
 * camera copies the final camera pose.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    #region variables

    public float walkSpeed = 6f; 
    public float runSpeed = 12f; 
    public float jumpPower = 7f; 
    public float gravity = 10f;
    public float lookSpeed = 2f; // sensitivity
    public float lookXLimit = 45f;
    public float defaultHeight = 2f;
    public float crouchHeight = 1f; 
    public float crouchSpeed = 3f;

    [Header("Keybindy")]
    public KeyCode runKey;
    public KeyCode jumpKey;
    public KeyCode crouchKey;

    // --- Internal Variables ---
    private Vector3 moveDirection = Vector3.zero;
    private float rotationX = 0;
    private float defaultWalkSpeed, defaultRunSpeed;

    private bool canMove = true;
    public Camera playerCamera;
    public Camera weaponCamera;
    public CharacterController characterController;

    public bool movementCheck;

    #endregion

    void Start()
    {
        characterController = GetComponent<CharacterController>();
        defaultWalkSpeed = walkSpeed;
        defaultRunSpeed = runSpeed;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        // Overwritten every frame from the shared setting, so an Inspector value for lookSpeed is
        // replaced at once.
        lookSpeed = PlayerPreferencesHandler.sensitivity;

        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 right = transform.TransformDirection(Vector3.right);

        bool isRunning = Input.GetKey(runKey);

        // Speed times axis value: walk speed 6 with Vertical at 0.5 gives 3 units per second
        // forward.
        float curSpeedX = canMove ? (isRunning ? runSpeed : walkSpeed) * Input.GetAxis("Vertical") : 0;
        float curSpeedY = canMove ? (isRunning ? runSpeed : walkSpeed) * Input.GetAxis("Horizontal") : 0;
        // Saved because the next line rebuilds moveDirection and would drop the vertical speed
        // built up by jumps and gravity.
        float movementDirectionY = moveDirection.y;
        moveDirection = (forward * curSpeedX) + (right * curSpeedY);

        // True only with input and real controller motion, so pushing into a wall does not count.
        if ((curSpeedX != 0 || curSpeedY != 0) && characterController.velocity.magnitude > 0.1f)
        {
            movementCheck = true;
        } else
        {
            movementCheck = false;
        }

        #region jumping

        if (Input.GetKey(jumpKey) && canMove && characterController.isGrounded)
        {
            moveDirection.y = jumpPower;
        }
        else
        {
            moveDirection.y = movementDirectionY;
        }

        if (!characterController.isGrounded)
        {
            // Gravity accumulates while airborne; with jumpPower 7 and gravity 10, upward speed
            // reaches zero after about 0.7 seconds.
            moveDirection.y -= gravity * Time.deltaTime;
        }

        #endregion

        #region crouching

        // The speeds were already used above, so crouch speed applies from the next frame on. Each
        // frame the key is up, walk and run speed are set back to their values at Start.
        if (Input.GetKey(crouchKey) && canMove)
        {
            characterController.height = crouchHeight;
            walkSpeed = crouchSpeed;
            runSpeed = crouchSpeed;
        }
        else
        {
            characterController.height = defaultHeight;
            walkSpeed = defaultWalkSpeed;
            runSpeed = defaultRunSpeed;
        }

        #endregion

        characterController.Move(moveDirection * Time.deltaTime);

        #region looking

        if (canMove && Time.timeScale > 0)
        {
            rotationX += -Input.GetAxis("Mouse Y") * lookSpeed;
            // Pitch is clamped to ±lookXLimit degrees and applied to the camera only; yaw turns
            // the whole body.
            rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
            playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
            transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0);
        }

        #endregion

        // Done after all movement and looking so the weapon camera shows this frame's final view.
        weaponCamera.transform.position = playerCamera.transform.position;
        weaponCamera.transform.rotation = playerCamera.transform.rotation;
    }
}
