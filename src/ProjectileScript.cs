/*
 * Projectile that removes itself after 11 seconds or on entering a trigger, dealing 5 damage when
 * the other object is tagged Player.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    private float damage = 5;

    private void Awake() {
        StartCoroutine(destroy_Self());
    }
    private System.Collections.IEnumerator destroy_Self() {
        yield return new WaitForSeconds(11f); 
        Destroy(gameObject);
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so the damage check below still runs.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject != null){
            Destroy(gameObject);
        }
        if (other.gameObject.tag == "Player") {
            other.GetComponent<HealthManager>().TakeDamage(damage);
        }
    }
}
