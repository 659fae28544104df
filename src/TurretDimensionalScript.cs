/*
 * Turret that acts as if placed at its position plus dimensionOffset × 1000; an offset of (0,1,0)
 * puts it 1000 units higher. Range checks, projectile spawns and the aim ray all use that shifted
 * point. Start launches a distance check every 0.1 s and a firing loop that waits on it. Unlike
 * TurretScript, it has no wall check, no firing angle and no sound. Shots count down health until
 * DestroySelf stops everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretDimensionalScript : MonoBehaviour, IShootable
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

    public int health = 10;
    private bool alive = true;

    private bool playerInRange = false;
    private bool shooting_cr = false;
    public Vector3 dimensionOffset;

    #endregion

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        StartCoroutine(shoot_normal(1000));
        StartCoroutine(checkForPlayer());
    }

    #region check for player distance

    IEnumerator checkForPlayer()
    {
        while (alive)
        {
            if (Vector3.Distance(player.position, transform.position + (dimensionOffset*1000f)) < maxDistance)
            {
                playerInRange = true;
            } else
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
            // fires from bulletSpawn1, odd i from bulletSpawn2, up to 1000 shots.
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

    private void OnDrawGizmos()
    {
        // Editor-only sphere of radius 5 that marks the shifted position.
        Gizmos.DrawWireSphere(transform.position + (dimensionOffset * 1000f), 5f);
    }

    void SpawnProjectile(Transform pos) {
        StartCoroutine(raycastPlayerPos(pos));

        Vector3 direction = -((pos.position + (dimensionOffset * 1000f)) - player.position).normalized;
        GameObject proj = Instantiate(projectile, (pos.position + (dimensionOffset * 1000f)), Quaternion.identity);
        proj.GetComponent<Rigidbody>().velocity = direction * projectileSpeed;
        StartCoroutine(destroy_projectile(proj, 10));

        float distance = Vector3.Distance(player.position, transform.position + (dimensionOffset * 1000f)); //distance immersion
        // Closer shots shake harder: distance 47 gives 0.3, 45 or less reaches the 0.5 cap, and 50
        // or more gives 0.
        CameraShaker.Singleton.ShakeOnce(Mathf.Clamp((50 - distance) / 10, 0, 0.5f));
    }

    IEnumerator raycastPlayerPos(Transform origin) {
        Vector3 dirToPlayer = -((origin.position + (dimensionOffset * 1000f)) - player.position).normalized;
        // The direction was fixed before this wait, so the ray aims at where the player was 0.1 s
        // earlier; a hit is only logged.
        yield return new WaitForSeconds(0.1f);
        if (Physics.Raycast(origin.position + (dimensionOffset * 1000f), dirToPlayer, out RaycastHit hitInfo, maxDistance))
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
        // A projectile that already destroyed itself compares equal to null in Unity and is
        // skipped.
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
        // Aims from the rotator's actual position, without the dimension offset.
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
                // Health counts down to 0 and the next hit destroys, so health 10 takes 11 hits.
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

        // Expects a BoxCollider on this object; disabling it stops further ray hits.
        this.GetComponent<BoxCollider>().enabled = alive;
        // This also stops pending destroy_projectile timers, so projectiles already fired rely on
        // their own lifetime.
        StopAllCoroutines();

        foreach (Transform _child in transform)
        {
            // Only children are removed; the root object stays, and Update returns at once since
            // alive is false.
            Destroy(_child.gameObject);
        }

        Destroy(Instantiate(explodeParticles, transform.position, Quaternion.identity), 5f);
    }
}
