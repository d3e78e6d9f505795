/*
 * Mirrors this child sprite horizontally to face the parent body's direction of travel. It flips
 * only when the sign of the x velocity changes and keeps the last facing while the x velocity is
 * zero.
 */
using UnityEngine;

public class BDadFlipper : MonoBehaviour
{
    private Rigidbody2D rb;
    private bool facingRight = true;

    private void Awake()
    {
        rb = transform.parent.GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if(rb.velocity.x > 0 && !facingRight)
        {
            facingRight = true;
            transform.localScale = new Vector3(1, 1, 1);
        } else if(rb.velocity.x < 0 && facingRight)
        {
            facingRight = false;
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }
}
