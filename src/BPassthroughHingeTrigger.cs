/*
 * Spins the parent's rigidbody when the player enters this trigger, using an impulse torque of 100
 * in the player's horizontal direction plus the player's x speed. For example, an x velocity of 4
 * gives 100 + 4 = 104.
 */
using UnityEngine;

public class BPassthroughHingeTrigger : MonoBehaviour
{
    private Rigidbody2D rb;

    private void Awake()
    {
        rb = transform.parent.GetComponent<Rigidbody2D>();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.CompareTag("Player"))
        {
            Rigidbody2D playerRb = collider.GetComponent<Rigidbody2D>();
            int dirToLaunch = playerRb.velocity.x > 0f ? 1 : -1;
            rb.AddTorque(dirToLaunch * 100 + playerRb.velocity.x, ForceMode2D.Impulse);
        }
    }
}
