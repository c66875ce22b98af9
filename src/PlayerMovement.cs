/*
 * Rigidbody-based player movement. Update samples ground contact and input and handles jump and
 * crouch keys, while FixedUpdate applies the stored move direction with MovePosition, so input and
 * physics run on their own clocks and share moveDirection and velocity.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private float radius = 0.4f;

    private Rigidbody _rigidbody;
    private CapsuleCollider collider;
    [SerializeField] private float velocity;
    [SerializeField] private float crouchSpeed;
    [SerializeField] private float jumpSpeed;

    private bool isGrounded;
    private bool isCrouched;
    private Vector3 moveDirection;
    private float horizontal, vertical;

    public Transform groundCheck;
    public GameObject GFX;
    public LayerMask groundMask;
    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<CapsuleCollider>();
    }
    private void Update()
    {
        // Grounded means any collider on groundMask lies within radius of groundCheck.
        isGrounded = Physics.CheckSphere(groundCheck.position, radius, groundMask);

        horizontal = Input.GetAxisRaw("Horizontal");
        vertical = Input.GetAxisRaw("Vertical");
        // Normalizing keeps diagonal input as fast as straight input: (1,1) becomes length 1, not
        // about 1.41.
        moveDirection = (horizontal * transform.right + vertical * transform.forward).normalized;
        
        Jump();
        Crouch();
    }
    void FixedUpdate()
    {
        Move();
    }
    private void Move()
    {
        // Inside FixedUpdate Time.deltaTime returns the fixed step, so velocity 10 at a 0.02 step
        // moves 0.2 units per step.
        _rigidbody.MovePosition(transform.position + moveDirection * velocity * Time.deltaTime);
    }
    private void Jump()
    {
        // Jumping needs ground contact and no crouch; the impulse is applied at once rather than
        // over time.
        if(Input.GetKeyDown(KeyCode.Space) && isGrounded && !isCrouched)
        {
            _rigidbody.AddForce(Vector3.up * jumpSpeed, ForceMode.Impulse);
        }
    }
    private void Crouch()
    {
        // Crouching can only begin on the ground, but releasing C stands the player up anywhere.
        if(Input.GetKeyDown(KeyCode.C) && isGrounded)
        {
            GFX.transform.localScale = new Vector3(GFX.transform.localScale.x, 0.6f, GFX.transform.localScale.z);
            // Crouched height is exactly half the standing height of 2.197025, just as the 0.6
            // scale is half of 1.2.
            collider.height = 1.0985125f;
            velocity = crouchSpeed;
            isCrouched = true;
        }
        if(Input.GetKeyUp(KeyCode.C))
        {
            GFX.transform.localScale = new Vector3(GFX.transform.localScale.x, 1.2f, GFX.transform.localScale.z);
            collider.height = 2.197025f;
            // Standing speed is always reset to 10 here, whatever velocity was set to before
            // crouching.
            velocity = 10;
            isCrouched = false;
        }
    }
}
