/*
 * Eases the camera toward the player found at startup, handling x and y separately in each physics
 * step. The target uses the player's x and a stored y that is refreshed from the player after each
 * step, so vertical tracking trails by one step. When the player falls faster than the cutoff, the
 * vertical rate grows in proportion to the fall speed.
 */
using UnityEngine;

public class BCameraSimpleFollow : MonoBehaviour
{
    private const float xFocalDelta = 0f;
    private const float yFocalDelta = 0;
    private const float xCatchUpRate = 10f;
    private const float turnAroundCatchUpRate = 10f;
    private const float turnAroundAirCatchUpRate = 10f;
    private const float yCatchUpRate = 10f;
    private const float wallJumpCatchUpRate = 10f;
    private const float yPlatformDelta = 0f;
    private const float yVelocityCutoff = -10f;

    private BPlayerInput target;
    private Rigidbody2D targetRb;
    private float baseY = 0f;
    private bool facingRightLastFrame = false;
    private bool onWallLastFrame = false;
    private bool inTurnAround = false;
    private bool inWallJump = false;

    private void Awake()
    {
        // With no player in the scene the component destroys itself rather than tracking nothing.
        target = FindObjectOfType<BPlayerInput>();
        if (target == null)
            Destroy(this);
        else
            targetRb = target.GetComponentInChildren<Rigidbody2D>();
    }

    private void Start()
    {
        // Snapping to the player at start avoids easing in from the camera's scene position.
        baseY = target.transform.position.y;
        transform.position = getTargetPosition();
        inTurnAround = true;
        inWallJump = false;
    }

    private void FixedUpdate()
    {
        if (target == null)
        {
            Destroy(this);
            return;
        }

        bool movingRight = true;

        // Gather some state info
        Vector3 desiredPos = getTargetPosition();

        // Desired catch up rate
        float xCatchUpRateToUse = inTurnAround ? (movingRight ? turnAroundCatchUpRate : turnAroundCatchUpRate) : xCatchUpRate;

        // Lerp onto next position
        float yCatchUpRateToUse = inWallJump ? wallJumpCatchUpRate : yCatchUpRate;
        // Example: with the cutoff at -10, a fall at -25 scales the rate by 2.5 to 25, so the
        // camera keeps up with fast drops.
        if (targetRb.velocity.y < yVelocityCutoff)
        {
            yCatchUpRateToUse *= targetRb.velocity.y / yVelocityCutoff;
        }

        // Each axis is lerped on its own so the two rates stay independent. For example, a rate of
        // 10 with a 0.02 s step closes a fifth of the gap per step, and a factor of 1 or more
        // lands on the target at once.
        transform.position = Vector3.Lerp(transform.position, new Vector3(desiredPos.x, transform.position.y, transform.position.z), xCatchUpRateToUse * Time.deltaTime);
        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, desiredPos.y, transform.position.z), yCatchUpRateToUse * Time.deltaTime);
        baseY = target.transform.position.y;
    }

    private void keepInBounds()
    {
        Vector3 pos = transform.position;

        transform.position = pos;
    }

    private Vector3 getTargetPosition()
    {
        return new Vector3(
            target.transform.position.x,
            baseY,
            transform.position.z
        );
    }
}
