/*
 * Pressing F moves the player 1000 units along x into a parallel copy of the level, or back again.
 * The move happens only when a small sphere at the destination overlaps no collider. Each switch
 * sets a full-alpha tint, plays particles, and turns color adjustments and film grain on or off in
 * the global volume. The tint then fades back to transparent every frame.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
public class DimensionChangerScript : MonoBehaviour
{
    private PlayerMovement plrMovement;
    [SerializeField] public RawImage transitionEffect;
    [SerializeField] public ParticleSystem transitionParticles;
    [SerializeField] public Volume globalVolume;

    public bool isInOwnReality = true;
    void Start()
    {
        plrMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        // This is an exponential fade: at 60 fps each frame closes about 13% of the remaining gap
        // (8 × 1/60).
        transitionEffect.color = Color.Lerp(transitionEffect.color, new Color(213f/255f, 171f/255f, 1f, 0f), Time.deltaTime * 8);
        if (Input.GetKeyDown(KeyCode.F))
        {

            if (isInOwnReality && !CollisionAtOtherDimension())
            {
                isInOwnReality = false;
                // The CharacterController is disabled around the teleport because, while enabled,
                // it can overwrite a direct change to the transform position.
                plrMovement.characterController.enabled = false;
                plrMovement.gameObject.transform.position = plrMovement.gameObject.transform.position + new Vector3(1000, 0, 0);
                plrMovement.characterController.enabled = true;
                transitionEffect.color = new Color(213f / 255f, 171f / 255f, 1f, 1f);
                transitionParticles.Play();

                // Both overrides must be present in the profile; if either is missing, neither is
                // toggled, but the teleport still happens.
                if (globalVolume.profile.TryGet<ColorAdjustments>(out var colorAdjustments) && 
                    globalVolume.profile.TryGet<FilmGrain>(out var filmGrain))
                {
                    colorAdjustments.active = true;
                    filmGrain.active = true;
                }
            }
            else if(!isInOwnReality && !CollisionAtOtherDimension())
            {
                isInOwnReality = true;
                plrMovement.characterController.enabled = false;
                plrMovement.gameObject.transform.position = plrMovement.gameObject.transform.position - new Vector3(1000, 0, 0);
                plrMovement.characterController.enabled = true;
                transitionEffect.color = new Color(213f / 255f, 171f / 255f, 1f, 1f);
                transitionParticles.Play();

                if (globalVolume.profile.TryGet<ColorAdjustments>(out var colorAdjustments) &&
                    globalVolume.profile.TryGet<FilmGrain>(out var filmGrain))
                {
                    colorAdjustments.active = false;
                    filmGrain.active = false;
                }
            }



        }
    }

    private bool CollisionAtOtherDimension()
    {
        // Probes the side being moved to: +1000 on x from the own reality, -1000 otherwise. The
        // sphere has radius 0.25 and is centred on the player's pivot, and any collider found
        // there blocks the switch.
        int direction = isInOwnReality ? 1000 : -1000;
        if(Physics.OverlapSphere(plrMovement.gameObject.transform.position + new Vector3(direction,0,0), 0.25f).Length != 0)
        {
            return true;
        }
        return false;
    }
}
