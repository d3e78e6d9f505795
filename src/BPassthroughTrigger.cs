/*
 * Lets the player pass through a trigger child while still pushing the parent object with the same
 * force formula and bump sound as a direct player collision on BBaseObject. Both components are
 * read from the parent, so this must sit directly under an object that carries them.
 */
using UnityEngine;

public class BPassthroughTrigger : MonoBehaviour
{
    private Rigidbody2D rb;
    private BBaseObject parentObject;

    private void Awake()
    {
        rb = transform.parent.GetComponent<Rigidbody2D>();
        parentObject = transform.parent.GetComponent<BBaseObject>();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.CompareTag("Player"))
        {
            Rigidbody2D playerRb = collider.GetComponent<Rigidbody2D>();
            int dirToLaunch = playerRb.velocity.x > 0f ? 1 : -1;
            rb.AddForce(new Vector2(dirToLaunch * 1000 + playerRb.velocity.x * 100f, 20000f + Mathf.Abs(playerRb.velocity.y) * 100f));
            parentObject.playAudio();
        }
    }
}
