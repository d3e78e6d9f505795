/*
 * Handles a physics prop's collisions. When the player touches it and the prop itself is not
 * moving fast enough to explode, it gets a launching force and plays a random bump sound. When a
 * fast enough hit comes from this body or from the other one, it plays an explosion sound, spawns
 * the optional effect prefab and destroys itself. Its speed is clamped after each frame while its
 * direction is kept.
 */
using UnityEngine;

public class BBaseObject : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] bumpSounds;

    [SerializeField]
    private AudioClip[] explodeSounds;

    [SerializeField]
    private float volume;

    [SerializeField]
    private GameObject explodePrefab;

    [SerializeField]
    private bool canExplodeOnBeingHit = false;

    [SerializeField]
    private bool canExplodeOnHitting = false;

    /// <summary>
    /// This is read by every collision and clamp step, so the object needs a Rigidbody2D on the
    /// same GameObject.
    /// </summary>
    private Rigidbody2D rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Either axis at 800 or more triggers an explosion. Being hit checks the other body's
        // speed, hitting checks this one's. A collider without a body, such as a wall, never hits.
        bool beingHitShouldExplode = canExplodeOnBeingHit && collision.rigidbody != null && (Mathf.Abs(collision.rigidbody.velocity.x) >= DesignValues.Objects.ExplodeThresholdVelocity || Mathf.Abs(collision.rigidbody.velocity.y) >= DesignValues.Objects.ExplodeThresholdVelocity);
        bool hittingShouldExplode = canExplodeOnHitting && (Mathf.Abs(rb.velocity.x) >= DesignValues.Objects.ExplodeThresholdVelocity || Mathf.Abs(rb.velocity.y) >= DesignValues.Objects.ExplodeThresholdVelocity);
        // The player case wins over an explosion from being hit, so a fast player only launches
        // the object unless this object is itself fast enough to explode.
        if (collision.gameObject.CompareTag("Player") && !hittingShouldExplode)
        {
            int dirToLaunch = collision.rigidbody.velocity.x > 0f ? 1 : -1;
            // Example: a player at velocity (5, -3) gives force (1000 + 500, 20000 + 300) = (1500,
            // 20300). A player with an x velocity of zero or less pushes left, starting from
            // -1000.
            rb.AddForce(new Vector2(dirToLaunch * 1000 + collision.rigidbody.velocity.x * 100f, 20000f + Mathf.Abs(collision.rigidbody.velocity.y) * 100f));
            playAudio();
        } else if (hittingShouldExplode || beingHitShouldExplode) {
            explodeObject();
        }
    }

    private void LateUpdate()
    {
        capVelocities();
    }

    private void explodeObject()
    {
        BAudioManager.CreateAndPlaySfx(explodeSounds.RandomElement(), 1f, Random.Range(0.9f, 1.1f));
        if(explodePrefab != null)
        {
            Instantiate(explodePrefab, gameObject.transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }

    private void capVelocities()
    {
        var velos = rb.velocity.magnitude;
        // Magnitude is never negative, so only the upper bound acts. The normalized zero vector
        // stays zero, so a resting object stays at rest.
        velos = Mathf.Clamp(velos, -DesignValues.Objects.ObjectMaxVelocity, DesignValues.Objects.ObjectMaxVelocity);
        rb.velocity = rb.velocity.normalized * velos;
    }

    /// <summary>
    /// This is public so the passthrough trigger child can play the same bump sound.
    /// </summary>
    public void playAudio() {
        BAudioManager.CreateAndPlaySfx(bumpSounds.RandomElement(), 1f, Random.Range(0.9f, 1.1f));
    }
}
