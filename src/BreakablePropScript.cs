/*
 * Breaks a prop when it is shot. The first child is hidden and the collider disabled, then either
 * every child of the second child is switched on or a particle effect is spawned. In both cases
 * the whole object is destroyed 10 seconds later.
 */
using UnityEngine;

public class BreakablePropScript : MonoBehaviour, IShootable {

    public bool UseParticles = false;
    public GameObject breakParticles;

    public bool receive = true;
    private void Shatter(Vector3 origin)
    {
        transform.GetChild(0).gameObject.SetActive(false);
        GetComponent<Collider>().enabled = false;
        foreach (Transform child in transform.GetChild(1))
        {
            child.gameObject.SetActive(true);
        }
        Destroy(gameObject, 10f);
    }

    public void onShot(Vector3 origin)
    {
        // This flag gates only onShot; ShootRerouted does not check it.
        if (receive)
        {
            
            if (!UseParticles)
            {
                Shatter(origin);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
                GetComponent<Collider>().enabled = false;
                // The particles are parented to the prop and removed after 5 seconds, ahead of the
                // prop's own 10-second destroy.
                Destroy(Instantiate(breakParticles, transform.position, Quaternion.identity, transform), 5f);
                Destroy(gameObject, 10f);
            }

            
        }
    }


    public void ShootRerouted(Transform pos)
    {
        if (!UseParticles)
        {
            Shatter(pos.position);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<Collider>().enabled = false;
            Destroy(Instantiate(breakParticles, pos.position, Quaternion.identity, transform), 5f);
            Destroy(gameObject, 10f);
        }
    }
}
