using UnityEngine;

/// <summary>
/// A penguin sliding down the course at slideSpeed. A launch puts it in a jump: it flies as
/// thrown until it touches the ground again.
/// </summary>
public class PenguinAI : MonoBehaviour
{
    public float slideSpeed = 6f;
    public float groundCheckLength = 0.6f;

    Rigidbody body;
    bool isJumping;
    float jumpTime;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    public void ChangeToJump()
    {
        isJumping = true;
        jumpTime = Time.time;
    }

    void FixedUpdate()
    {
        bool grounded = Physics.Raycast(transform.position, Vector3.down, groundCheckLength, 1 << LayerMask.NameToLayer("Ground"));
        if (isJumping)
        {
            // Just after the launch the penguin may still touch the area's ground.
            isJumping = !grounded || Time.time - jumpTime < 0.2f;
            return;
        }
        if (grounded)
        {
            body.velocity = new Vector3(body.velocity.x, body.velocity.y, slideSpeed);
        }
    }
}
