/*
 * A homing bomb. Once a second a check flags whether the player is within maxDistance, and while
 * that flag is set the physics step pushes the body toward the player. When the player comes
 * within triggerDistance, Update starts a one-shot countdown. The countdown freezes the body and
 * spawns a particle each second, then raycasts toward the player and damages the first thing hit
 * if it is tagged Player. Defuse instead swaps the live bomb for a tossed inert copy.
 */
using System.Collections;
using UnityEngine;

public class BombScript : MonoBehaviour
{
    [Header("Movement Settings")]
    public float homingSpeed = 10f;
    public float rotateSpeed = 30f;
    public float maxDistance = 10f;

    [Header("Explosion Settings")]
    public float damage = 25f; 
    public float explosionDelay = 3f;
    public float explosionRange = 10f;
    public float triggerDistance = 8f;

    /// <summary>
    /// Found by tag at start, and read by every distance check, the homing force and the explosion
    /// ray.
    /// </summary>
    GameObject player;
    bool playerInRange;

    Rigidbody rb;
    public Transform spinningPart;
    public Transform mirrorSelf;
    public GameObject spawnParticlePrefab;
    public GameObject deathParticlePrefab;

    [Header("Defuse Variant")]
    public GameObject defusedVariant;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        rb = GetComponent<Rigidbody>();
        StartCoroutine(check_for_player());
    }

    void Update()
    {
        if (spinningPart != null)
            spinningPart.transform.Rotate(rotateSpeed / 2 * Time.deltaTime, rotateSpeed * Time.deltaTime, rotateSpeed * 2 * Time.deltaTime);
    

        // The exploding flag is set in the coroutine's first statement, before its first yield, so
        // it is already true when StartCoroutine returns and later frames cannot start a second
        // countdown.
        if (!exploding && player != null && Vector3.Distance(transform.position, player.transform.position) <= triggerDistance)
        {
            StartCoroutine(ExplosionSequence());
        }
    }
    void FixedUpdate()
    {
        if (playerInRange && !exploding)
        {
            Vector3 direction = (player.transform.position - transform.position).normalized;
            // ForceMode.Force takes mass into account, so a heavier body accelerates more slowly
            // for the same homingSpeed.
            rb.AddForce(direction * homingSpeed, ForceMode.Force);
        }
    }
    IEnumerator check_for_player()
    {
        while (true)
        {
            if (Vector3.Distance(player.transform.position, transform.position) < maxDistance)
            {
                playerInRange = true;
            }
            else
            {
                playerInRange = false;
            }
            // Range is sampled only once per second, so homing can start or stop up to a second
            // late.
            yield return new WaitForSeconds(1f);
        }
    }

    bool exploding = false;
    IEnumerator ExplosionSequence()
    {
        exploding = true;

        rb.velocity = Vector3.zero;
        // A kinematic body ignores forces, so FixedUpdate's homing and any collisions cannot move
        // it during the countdown.
        rb.isKinematic = true;

        float timer = 0f;
        while (timer < explosionDelay)
        {
            if (spawnParticlePrefab != null)
            {
                Instantiate(spawnParticlePrefab, transform.position, Quaternion.identity);
            }
            // The countdown works in whole seconds. With explosionDelay 3 a particle spawns at 0,
            // 1 and 2 seconds and detonation follows at about 3. A delay of 2.5 still runs three
            // iterations.
            timer += 1f;
            yield return new WaitForSeconds(1f);
        }


        if (deathParticlePrefab != null)
        { 
            Instantiate(deathParticlePrefab, transform.position, Quaternion.identity);
        }

        RaycastHit hit;
        Vector3 directionToPlayer = (player.transform.position - transform.position).normalized;
        // Damage needs a clear line. If any other collider is hit first, or the player is beyond
        // explosionRange, nothing is damaged.
        if (Physics.Raycast(transform.position, directionToPlayer, out hit, explosionRange))
        {
            if (hit.transform.CompareTag("Player"))
            {
                HealthManager health = hit.transform.GetComponent<HealthManager>();
                if (health != null)
                {
                    health.TakeDamage(damage);
                }
            }
        }

        Destroy(gameObject, 0.1f);
    }


    public void Defuse()
    {
        // The inert copy appears at mirrorSelf, gets an upward impulse of 5 and a random spin of
        // up to 10 rad/s on each axis, and then the live bomb is removed.
        GameObject defused = Instantiate(defusedVariant, mirrorSelf.position, Quaternion.identity);
        defused.GetComponent<Rigidbody>().AddForce(Vector3.up * 5, ForceMode.Impulse);
        defused.GetComponent<Rigidbody>().angularVelocity = new(Random.Range(-1f, 1f) * 10, Random.Range(-1f, 1f) * 10, Random.Range(-1f, 1f) * 10);
        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The red sphere shows the trigger radius and the yellow one the reach of the explosion
        // ray.
        Gizmos.DrawWireSphere(transform.position, triggerDistance);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, explosionRange);
    }
}
