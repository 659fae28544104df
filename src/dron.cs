/*
 * A hovering enemy that chases the player on the horizontal plane. Each frame, if the player is
 * within visionDistance, it turns toward them when they are inside its front cone. It moves toward
 * the player beyond stopDistance and away inside retreatDistance, adds jitter and noise, and keeps
 * its height. Within shootDistance it fires from each spawn point on a cooldown, unless a collider
 * tagged Wall is hit first. Shots run its health down until it breaks apart.
 */
using UnityEngine;

public class dron : MonoBehaviour, IShootable
{
    /// <summary>
    /// Set from the Player tag at start when findPlayerOnStart is on; while it is null, Update does
    /// nothing.
    /// </summary>
    private Transform player;

    [Header("Movement")]
    public float moveSpeed = 4f;
    public float rotationSpeed = 8f;
    public float stopDistance = 3f;
    public float retreatDistance = 1.2f;

    [Header("Options")]
    public bool useSmoothing = true;
    public bool lookOnlyOnXZ = true;
    public bool findPlayerOnStart = true;
    /// <summary>
    /// Yaw between the model's forward and the way it should face the player. The look rotation is
    /// turned by this amount, and the front-cone check turns back by it.
    /// </summary>
    public float yRotationOffset = -90f; 
    public float maxZAngle = 25f;    
    public float visionDistance = 50f;

    [Header("Shooting")]
    public GameObject projectile;
    public Transform bulletSpawn1;
    public Transform bulletSpawn2;
    public AudioClip shootSound;

    private AudioSource audioSource;

    public float projectileSpeed = 15f;
    public float fireRate = 0.5f;
    public float shootDistance = 10f;

    private float shootCooldown;

    public int health = 10;
    private bool alive = true;

    public GameObject explodeParticles;
    void Start()
    {
        if (player == null && findPlayerOnStart)
        {
            GameObject obj = GameObject.FindGameObjectWithTag("Player");
            if (obj != null)
            {
                player = obj.transform;
            }
            else
            {
                Debug.LogWarning("[Dron] Player se nenašel (tag 'Player').");
            }
        }
        shootCooldown = 0f;

        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        audioSource.playOnAwake = false;
        audioSource.spatialBlend = 1f;
    }

    void Update()
    {
        if (player == null || !alive) return;

        // The height is stored so the movement below never changes altitude.
        float dronY = transform.position.y;

        Vector3 direction = player.position - transform.position;
        if (lookOnlyOnXZ)
            direction.y = 0f;
        direction.Normalize();

        // The distance ignores height, so a player directly above or below counts as close.
        float horizontalDist = Vector3.Distance(
            new Vector3(transform.position.x, 0f, transform.position.z),
            new Vector3(player.position.x, 0f, player.position.z)
        );
        if (horizontalDist > visionDistance)
            return;

        float angle = Vector3.Angle(transform.rotation * Quaternion.Euler(0f, -yRotationOffset, 0f) * Vector3.forward, direction);
        // It only turns while the player is already within maxZAngle of its front (its forward
        // turned back by yRotationOffset), so a player behind it is never tracked.
        if (direction.sqrMagnitude > 0.001f && angle <= maxZAngle)
        {
            Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up);
            lookRotation *= Quaternion.Euler(0f, yRotationOffset, 0f);
            if (useSmoothing)
                transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, rotationSpeed * Time.deltaTime);
            else
                transform.rotation = lookRotation;
        }

        Vector3 move = Vector3.zero;
        // Between retreatDistance and stopDistance the base move is zero. With the defaults 1.2
        // and 3, a player 2 units away leaves only the noise below to move it.
        if (horizontalDist > stopDistance)
            move = direction;
        else if (horizontalDist < retreatDistance)
            move = -direction;
        else
            move = Vector3.zero;

        // A new random turn of up to 15 degrees each frame makes the path jitter.
        float randomAngle = Random.Range(-15f, 15f);
        move = Quaternion.Euler(0f, randomAngle, 0f) * move;

        float noiseX = (Mathf.PerlinNoise(Time.time * 0.5f, 0f) - 0.5f);
        float noiseZ = (Mathf.PerlinNoise(0f, Time.time * 0.5f) - 0.5f);
        // Perlin noise adds a slow drift of up to 0.15 on each axis before normalizing. When the
        // base move is zero, this drift alone sets a full-speed direction.
        move += new Vector3(noiseX, 0f, noiseZ) * 0.3f;

        if (lookOnlyOnXZ)
            move.y = 0f;

        move.Normalize();
        transform.position += move * moveSpeed * Time.deltaTime;

        // Resetting y undoes any vertical movement, which matters when lookOnlyOnXZ is off.
        transform.position = new Vector3(transform.position.x, dronY, transform.position.z);

        if (projectile != null && horizontalDist <= shootDistance)
        {
            Vector3 dirToPlayer = (player.position - transform.position).normalized;

            RaycastHit hit;
            bool blocked = false;

            // The ray reaches only the horizontal distance. Only a collider tagged Wall blocks the
            // shot; anything else hit first does not.
            if (Physics.Raycast(transform.position, dirToPlayer, out hit, horizontalDist))
            {
                if (hit.transform.CompareTag("Wall"))
                {
                    blocked = true;
                }
            }

            if (!blocked)
            {
                // The cooldown runs down only while the player is in range and unblocked. Because
                // it starts at 0, the first shot fires at once, and later ones follow every
                // fireRate seconds.
                shootCooldown -= Time.deltaTime;
                if (shootCooldown <= 0f)
                {
                    ShootAtPlayer();
                    shootCooldown = fireRate;
                }
            }
        }
    }



    private void ShootAtPlayer()
    {
        if (shootSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(shootSound);
        }

        if (bulletSpawn1 != null)
            SpawnProjectile(bulletSpawn1);

        if (bulletSpawn2 != null)
            SpawnProjectile(bulletSpawn2);
    }

    private void SpawnProjectile(Transform spawn)
    {
        // Each projectile aims from its own spawn point, so the two shots converge on the player.
        Vector3 dir = (player.position - spawn.position).normalized;
        GameObject proj = Instantiate(projectile, spawn.position, Quaternion.LookRotation(dir));
        Rigidbody rb = proj.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.velocity = dir * projectileSpeed;
        }
        // Projectiles still alive are removed after 10 seconds.
        Destroy(proj, 10f);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, stopDistance);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, retreatDistance);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, visionDistance);

        Gizmos.color = Color.cyan;
        // The cyan rays mark the edges of the turning cone, offset by yRotationOffset in the same
        // way as the check in Update.
        Vector3 left = transform.rotation * Quaternion.Euler(0f, -maxZAngle - yRotationOffset, 0f) * Vector3.forward;
        Vector3 right = transform.rotation * Quaternion.Euler(0f, maxZAngle - yRotationOffset, 0f) * Vector3.forward;
        Gizmos.DrawRay(transform.position, left * 5f);
        Gizmos.DrawRay(transform.position, right * 5f);

        if (bulletSpawn1 != null)
            Gizmos.DrawSphere(bulletSpawn1.position, 0.1f);
        if (bulletSpawn2 != null)
            Gizmos.DrawSphere(bulletSpawn2.position, 0.1f);
    }

    public void onShot(Vector3 origin)
    {
        if (alive)
        {
            // A hit at 0 health destroys the drone, so with health 10 it takes 11 hits: ten to
            // reach 0 and one more.
            if (health > 0)
            {
                health -= 1;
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
        // Clearing alive stops movement, turning and shooting in Update and makes onShot ignore
        // hits. The child objects are destroyed, and explosion particles are spawned and removed
        // after 5 seconds.
        GetComponent<BoxCollider>().enabled = alive;
        StopAllCoroutines();
        foreach(Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        Destroy(Instantiate(explodeParticles, transform.position, Quaternion.identity), 5f);
    }
}
