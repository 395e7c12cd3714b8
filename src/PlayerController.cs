/*
 * Drives the owning client's character from the input actions. Move and sprint events set a
 * direction and a speed, and Update combines them with a jump-and-gravity vertical velocity into
 * one CharacterController.Move per frame, turning the body toward its direction of travel. Only
 * the NetworkObject's owner runs Update. JumpAndGravity reads grounded from the previous frame,
 * since GroundedCheck runs after it.
 */
using DungeonDelvers.BaseNetwork;
using DungeonDelvers.Input;
using System;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Speeds are per second because Update multiplies them by Time.deltaTime.
    /// </summary>
    [SerializeField] private float defaultSpeed = 2.0f;
    [SerializeField] private float sprintSpeed = 3.5f;
    [SerializeField] private float rotateSpeed = 2.0f;

    /// <summary>
    /// JumpHeight and Gravity give the launch speed: sqrt(1.2 * -2 * -15) = 6 upward at the
    /// defaults.
    /// </summary>
    [SerializeField] private float JumpHeight = 1.2f;
    /// <summary>
    /// After landing, a jump is refused until this many seconds of grounded time have passed.
    /// </summary>
    [SerializeField] private float JumpTimeout = 0.25f;
    [SerializeField] private float Gravity = -15.0f;
    [SerializeField] private float FallTimeout = 0.15f;
    /// <summary>
    /// The sphere is centred at y minus this offset, so the default -0.14 places it 0.14 above the
    /// transform position, with radius 0.28.
    /// </summary>
    [SerializeField] private float groundedOffset = -0.14f;
    [SerializeField] private float groundedRadius = 0.28f;

    private InputActions inputManager;
    private CharacterController characterController;
    private float moveSpeed;

    [SerializeField] private LayerMask groundLayerMask;

    // References

    private Vector2 horizontalTargetVector;
    private bool grounded = true;
    private float verticalVelocity;
    /// <summary>
    /// Gravity stops adding once |verticalVelocity| reaches 53; at -15 that takes about 3.5 seconds
    /// of falling from rest.
    /// </summary>
    private readonly float terminalVelocity = 53.0f;
    private Vector3 inputDirection;
    private bool isSprinting;
    private float jumpTimeoutDelta;
    private float fallTimeoutDelta;
    private Vector3 groundCheckSphere;
    private NetworkObject netObject;

    public void Awake()
    {
        inputManager = new InputActions();
        characterController = GetComponent<CharacterController>();
        inputManager.Player.Enable();
        // canceled resets the vector to zero so the character stops when input is released.
        inputManager.Player.Move.performed += OnPlayerMove;
        inputManager.Player.Move.canceled += OnPlayerStop;
        inputManager.Player.Sprint.performed += OnSprintStateChange;
        netObject = GetComponent<NetworkObject>();
        moveSpeed = defaultSpeed;
    }

    public void OnDisable()
    {
        inputManager.Player.Move.performed -= OnPlayerMove;
        inputManager.Player.Move.canceled -= OnPlayerStop;
        inputManager.Player.Sprint.performed -= OnSprintStateChange;
        inputManager.Player.Disable();
    }

    private void OnPlayerMove(InputAction.CallbackContext context)
    {
        // Normalized so a partial tilt moves at full speed; (0.3, 0) becomes (1, 0).
        horizontalTargetVector = context.ReadValue<Vector2>().normalized;
    }

    private void OnPlayerStop(InputAction.CallbackContext context)
    {
        horizontalTargetVector = Vector2.zero;
    }

    private void OnSprintStateChange(InputAction.CallbackContext context)
    {
        // Toggle Speed
        if (!isSprinting)
        {
            // Each performed event flips the state: off turns on with sprintSpeed only if the
            // action reports triggered this frame, and otherwise falls through to the default
            // speed.
            if (inputManager.Player.Sprint.triggered)
            {
                isSprinting = true;
                moveSpeed = sprintSpeed;
                return;
            }
        }

        // Base Speed
        isSprinting = false;
        moveSpeed = defaultSpeed;
    }

    private void JumpAndGravity() 
    {
        // Jumping and falling
        if (grounded)
        {
            // Set the fall timer
            fallTimeoutDelta = FallTimeout;

            // Stop vertical velocity from continuously decreasing when grounded
            if (verticalVelocity < 0.0f)
            {
                // A small constant downward speed keeps the controller pressed to the ground
                // instead of letting negative velocity grow while standing.
                verticalVelocity = -2.0f;
            }

            // Handle jump
            if (inputManager.Player.Jump.triggered && jumpTimeoutDelta <= 0.0f && !ApplicationController.Instance.isTyping)
            {
                // Calculate the required velocity to reach the desired height
                verticalVelocity = Mathf.Sqrt(JumpHeight * -2f * Gravity);
            }

            // Handle jump timeout
            if (jumpTimeoutDelta >= 0.0f)
            {
                // The timeout counts down only while grounded and is reset in the air.
                jumpTimeoutDelta -= Time.deltaTime;
            }
        }
        else
        {
            // Reset the jump timer
            jumpTimeoutDelta = JumpTimeout;

            // Handle fall timeout
            if (fallTimeoutDelta >= 0.0f)
            {
                fallTimeoutDelta -= Time.deltaTime;
            }
        }

        // Apply gravity unless terminal velocity is reached
        if (Math.Abs(verticalVelocity) < Math.Abs(terminalVelocity))
        {
            // Gravity runs every frame, grounded or not; a launch of 6 loses 15 per second and
            // peaks after 0.4 seconds.
            verticalVelocity += Gravity * Time.deltaTime;
        }
    }

    private void GroundedCheck()
    {
        // Set sphere position
        groundCheckSphere = new Vector3(transform.position.x, transform.position.y - groundedOffset, transform.position.z);
        grounded = Physics.CheckSphere(groundCheckSphere, groundedRadius, groundLayerMask, QueryTriggerInteraction.Ignore);
    }

    private void Update()
    {
        // Non-owner copies skip input and physics entirely.
        if (!netObject.IsOwner) { return; }

        JumpAndGravity();
        GroundedCheck();

        // Gravity and the ground check still run while the window is unfocused, but no Move is
        // applied, so vertical velocity keeps building up to the cap.
        if (!Application.isFocused) { return; }

        if (!ApplicationController.Instance.isTyping)
        {
            // Direction is relative to the character's own facing, so forward input moves along
            // transform.forward.
            inputDirection = transform.right * horizontalTargetVector.x + transform.forward * horizontalTargetVector.y;
        }

        else
        {
            inputDirection = Vector3.zero;
        }


        // Compute final movement
        characterController.Move((inputDirection.normalized * (moveSpeed * Time.deltaTime)) + new Vector3(0.0f, verticalVelocity, 0.0f) * Time.deltaTime);

        // Rotate towards the direction the player is moving
        if (inputDirection != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(inputDirection, Vector3.up);
            // Each frame Slerp covers rotateSpeed * deltaTime of the remaining angle: at 2 and 60
            // fps, about 3.3%.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotateSpeed * Time.deltaTime);
        }
    }
}
