/*
 * Turret that turns its rotator toward the player. It fires projectiles from two alternating spawn
 * points while the player is within maxDistance and not behind a wall. Start launches a range
 * check every 0.1 s and a firing loop that waits on its result; Update aims only while that check
 * is true. A shot fires only when the rotator's down axis points near the player, and each shot
 * plays a 3D sound and shakes the camera by distance. Hits from the player count down health until
 * DestroySelf.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretScript : MonoBehaviour, IShootable
{
    #region variables

    private Transform player;
    public float rotationSpeed = 5f; //rotation speed
    public Vector3 rotationOffset = Vector3.zero; // X, Y, Z
    public Transform rotator;

    //shooting
    public GameObject projectile;
    public Transform bulletSpawn1;
    public Transform bulletSpawn2;
    public GameObject explodeParticles;
    public float firerate = 0.1f;
    public float projectileSpeed = 10f;
    public float maxDistance;

    public AudioClip shootSound;
    private AudioSource audioSource;

    public int health = 10;
    private bool alive = true;

    private bool playerInRange = false;
    private bool shooting_cr = false;

    #endregion

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        StartCoroutine(shoot_normal(1000));
        StartCoroutine(checkForPlayer());

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.playOnAwake = false;
        // Spatial blend 1 makes the shot sound fully 3D, so it fades with distance from the
        // turret.
        audioSource.spatialBlend = 1;
    }

    #region check for player distance

    IEnumerator checkForPlayer()
    {
        while (alive)
        {
            float distanceToPlayer = Vector3.Distance(player.position, transform.position);
            if (distanceToPlayer < maxDistance)
            {
                Vector3 dir = (player.position - transform.position).normalized;
                RaycastHit hit;
                // The ray stops at the player's distance; only a first hit tagged Wall blocks,
                // while hitting anything else, including the player, or nothing counts as in
                // range.
                if (Physics.Raycast(transform.position, dir, out hit, distanceToPlayer))
                {
                    if (hit.transform.CompareTag("Wall"))
                    {
                        playerInRange = false;
                    }
                    else
                    {
                        playerInRange = true;
                    }
                }
                else
                {
                    playerInRange = true;
                }
            }
            else
            {
                playerInRange = false;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    #endregion

    #region shooting

    IEnumerator shoot_normal(int count) {
        shooting_cr = true;
        for (int i = 0; i < count; i++) {
            // Waits here, without using up a shot, until the check reports the player; even i
            // fires from bulletSpawn1, odd i from bulletSpawn2.
            yield return new WaitUntil(() => playerInRange == true);
            if (i % 2 == 0) {
                SpawnProjectile(bulletSpawn1);
            } else {
                SpawnProjectile(bulletSpawn2);
            }
            yield return new WaitForSeconds(firerate);
        }
        shooting_cr = false;
    }

    void SpawnProjectile(Transform pos) {
        Vector3 direction = -(pos.position - player.position).normalized;
        // A dot above 0.8 means within about 37 degrees of the rotator's down axis; a skipped shot
        // still counts toward the 1000 and still waits firerate.
        if (Vector3.Dot(direction, -rotator.up) > 0.8f)
        {
            if (shootSound != null && audioSource != null)
            {
                audioSource.PlayOneShot(shootSound);
            }
            StartCoroutine(raycastPlayerPos(pos));
            GameObject proj = Instantiate(projectile, pos.position, Quaternion.identity);
            proj.GetComponent<Rigidbody>().velocity = direction * projectileSpeed;
            StartCoroutine(destroy_projectile(proj, 10));

            float distance = Vector3.Distance(player.position, transform.position); //distance immersion
            // Distance 20 gives 3, clamped to 0.5; distance 47 gives 0.3; 50 or more gives 0.
            CameraShaker.Singleton.ShakeOnce(Mathf.Clamp((50-distance) / 10,0,0.5f));
        }
    }

    IEnumerator raycastPlayerPos(Transform origin) {
        Vector3 dirToPlayer = -(origin.position - player.position).normalized;
        // The direction is fixed before this wait, so the ray aims at where the player was 0.1 s
        // earlier; a hit is only logged.
        yield return new WaitForSeconds(0.1f);
        if (Physics.Raycast(origin.position, dirToPlayer, out RaycastHit hitInfo, maxDistance))
        {
            if (hitInfo.collider != null )
            {
                if (hitInfo.collider.gameObject.tag == "Player" || hitInfo.collider.gameObject.tag == "PlayerModel")
                {
                    Debug.Log("Hit player");
                }
            }
        }
    }

    IEnumerator destroy_projectile(GameObject projectileToDestroy, float lifetime) {
        yield return new WaitForSeconds(lifetime);
        // A projectile that removed itself compares equal to null in Unity and is skipped.
        if (projectileToDestroy != null) {
            Destroy(projectileToDestroy);
        }
    }
    
    #endregion

    void Update()
    {
        if (alive == false || playerInRange == false)
        {
            return;
        }

        Vector3 direction = player.position - rotator.position;
        direction.Normalize();

        // Calculate the target rotation
        Quaternion targetRotation = Quaternion.LookRotation(direction);

        // Apply the offset
        targetRotation *= Quaternion.Euler(rotationOffset);

        // Smoothly rotate towards the target rotation
        rotator.rotation = Quaternion.Slerp(rotator.rotation, targetRotation, rotationSpeed * Time.deltaTime);
    }

    public void onShot(Vector3 origin)
    {
        if (alive == true)
        {
            if (health > 0)
            {
                // Health counts down to 0 and the next hit destroys, so health 10 takes 11 hits;
                // after that, alive false ignores further hits.
                health--;
            }
            else
            {
                DestroySelf();
            }
        }
    }


    private void DestroySelf()
    {
        alive = false;

        // Expects a BoxCollider on this object; disabling it keeps rifle rays from hitting it
        // again.
        this.GetComponent<BoxCollider>().enabled = alive;
        // Ends the range check and firing loops and any projectile timers, leaving fired
        // projectiles to their own lifetime.
        StopAllCoroutines();

        foreach (Transform _child in transform)
        {
            // Removes the visible child parts; the root stays, and Update returns at once since
            // alive is false.
            Destroy(_child.gameObject);
        }

        Destroy(Instantiate(explodeParticles, transform.position, Quaternion.identity), 5f);
    }
}
