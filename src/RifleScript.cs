/*
 * Hitscan rifle that eases its local pose back toward the rest pose taken at Start each frame,
 * with a vertical bob while the player walks. A left click fires once the cooldown has passed.
 * Firing plays a sound, kicks the camera through CameraShaker and the rifle by fixed recoil
 * offsets, and casts a ray from the main camera. It then notifies any IShootable hit, spawns hit
 * particles and draws a trail. Movement state and keys come from the PlayerMovement on the object
 * tagged Player.
 */
using UnityEngine;

public class RifleScript : MonoBehaviour
{
    #region variables

    [Header("Genral settings")]
    private bool canShoot = true;
    public AudioClip vystrel;
    private AudioSource audioSource;
    public LayerMask ignoreLayers;
    public float cooldown = 0.1f;

    private Vector3 defaultPos;
    private Quaternion defaultRot;
    [Header("----Recoil Settings----")]
    public float recoilReturnSpeedPos = 5f;
    public float recoilReturnSpeedRot = 5f;

    public GameObject shotTrail;
    public Transform trailPos1;
    private Vector3 trailPos2;
    public GameObject hitParticles;

    public float wobbleSpeed;
    public float wobbleSize;

    public Vector3 recoil;
    public Vector3 recoilRotation;

    private PlayerMovement plrMovement;

    #endregion

    void Start()
    {
        plrMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        defaultPos = this.transform.localPosition;
        defaultRot = this.transform.localRotation;

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.playOnAwake = false;
        // Spatial blend 0 plays the shot as 2D sound, so it has the same volume wherever the rifle
        // is.
        audioSource.spatialBlend = 0;
    }

    void Update()
    {
        #region wobble and rotation

        // 1 only while the player moves on the ground; crouching without running makes it 0.5 and
        // running makes it 1.25, which changes the bob speed.
        float wobbleFactor = plrMovement.movementCheck && plrMovement.characterController.isGrounded == true ? 1 : 0;

        if (wobbleFactor > 0)
        {
            if (Input.GetKey(plrMovement.crouchKey) && !Input.GetKey(plrMovement.runKey))
            {
                wobbleFactor /= 2;
            }
            else if (Input.GetKey(plrMovement.runKey))
            {
                wobbleFactor *= 1.25f;
            }
        }

        // With factor 0 the sine argument is 0, so the target is exactly the rest position and the
        // bob stops.
        transform.localPosition = Vector3.Lerp(transform.localPosition, 
            defaultPos + new Vector3(0, Mathf.Sin(Time.time * wobbleSpeed * wobbleFactor) * wobbleSize, 0), Time.deltaTime * recoilReturnSpeedPos);

        transform.localRotation = Quaternion.Lerp(transform.localRotation, defaultRot, Time.deltaTime * recoilReturnSpeedRot);

        #endregion

        if (Input.GetMouseButtonDown(0) && canShoot == true)
        {
            if (vystrel != null && audioSource != null)
            {
                audioSource.PlayOneShot(vystrel);
            }
            canShoot = false;
            // The string names ShotCooldown, which re-enables firing after cooldown seconds; 0.1
            // allows ten shots a second.
            Invoke("ShotCooldown", cooldown);
            CameraShaker.Singleton.Recoil(0.5f);
            #region pos and rot

            // Snaps to the recoil pose; the lerps at the top of Update return the rifle to rest
            // over later frames.
            transform.localPosition = defaultPos + recoil;
            transform.localRotation = Quaternion.Euler(defaultRot.eulerAngles.x + recoilRotation.x, defaultRot.eulerAngles.y + recoilRotation.y, defaultRot.eulerAngles.z + recoilRotation.z);

            #endregion

            #region raycast

            RaycastHit hitInfo;
            // Starts one unit ahead of the camera, reaches 1000 units and skips the layers in
            // ignoreLayers because the mask is inverted.
            if (Physics.Raycast(Camera.main.transform.position + Camera.main.transform.forward,
                Camera.main.transform.forward, out hitInfo, 1000, ~ignoreLayers))
            {
                if (hitInfo.collider != null)
                {
                    Debug.Log(hitInfo.collider.gameObject.name);
                    IShootable _tempOnHit;

                    if (hitInfo.collider.gameObject.TryGetComponent<IShootable>(out _tempOnHit))
                    {
                        _tempOnHit.onShot(Camera.main.transform.position);
                    }
                    trailPos2 = hitInfo.point;
                    Destroy(Instantiate(hitParticles, hitInfo.point, Quaternion.LookRotation(hitInfo.normal)), 1);
                }
            }
            else
            {
                trailPos2 = Camera.main.transform.position + Camera.main.transform.forward * 1000;
            }

            GameObject trailInstance = Instantiate(shotTrail, trailPos1.position, Quaternion.identity);
            // The line runs from the rifle's own position to the hit point or the far point 1000
            // units ahead, not from trailPos1 where the object is placed.
            trailInstance.GetComponent<LineRenderer>().SetPosition(0, transform.position);
            trailInstance.GetComponent<LineRenderer>().SetPosition(1, trailPos2);

            Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * 10, Color.red, 3f);

            #endregion
        }
    }

    void ShotCooldown()
    {
        canShoot = true;
    }
}
