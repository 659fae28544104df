/*
 * Tracks health from maxHealth down to zero and mirrors it on an optional slider. Reaching zero
 * runs Die, which plays a death sound and spawns an effect. It then either loads the death scene
 * after a delay, freeing the cursor first, or destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class HealthManager : MonoBehaviour
{
    [Header("Health Settings")]
    public float maxHealth = 100f;
    public float currentHealth;
    [Header("UI")]
    public Slider healthBar;
    public Image fillImage;

    [Header("Optional Effects")]
    public GameObject deathEffect;
    public bool destroyOnDeath = false;
    public AudioClip deathSound;
    private AudioSource audioSource;

    [Header("Death Scene")]
    public string deathSceneName;
    public float delayBeforeSceneChange = 2f;

    void Start()
    {
        currentHealth = maxHealth;

        if (healthBar != null)
        {
            healthBar.maxValue = maxHealth;
            healthBar.value = currentHealth;
        }

        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        audioSource.playOnAwake = false;
        audioSource.spatialBlend = 1f;
    }

    public void TakeDamage(float amount)
    {
        // Once dead, further hits are ignored, so Die runs only once.
        if (currentHealth <= 0f)
        {
            return;
        }
        currentHealth -= amount;
        // Clamping keeps the value within 0..maxHealth, so a negative amount heals but never past
        // max. For example, 30 health taking 50 damage becomes 0 and triggers Die.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        if (healthBar != null)
        {
            healthBar.value = currentHealth;
        }

        if (currentHealth <= 0f)
        {
            Die();
        }
    }

    void Die()
    {
        if (deathSound != null && audioSource != null)
        {
            if (destroyOnDeath)
            {
                // The clip plays from a separate object because a source on this object would stop
                // when the object is destroyed; the temporary object lives for exactly the clip's
                // length.
                GameObject tempAudioObj = new GameObject("DeathSound");
                tempAudioObj.transform.position = transform.position;
                AudioSource tempAS = tempAudioObj.AddComponent<AudioSource>();
                tempAS.clip = deathSound;
                tempAS.spatialBlend = audioSource.spatialBlend;
                tempAS.volume = audioSource.volume;
                tempAS.Play();
                Destroy(tempAudioObj, deathSound.length);
            }
            else
            {
                audioSource.PlayOneShot(deathSound);
            }
        }

        if (deathEffect != null)
        {
            Instantiate(deathEffect, transform.position, Quaternion.identity);
        }

        if (!string.IsNullOrEmpty(deathSceneName))
        {
            StartCoroutine(LoadDeathScene());
        }
        else if (destroyOnDeath)
        {
            // With a death scene the object is destroyed once the scene loads instead, as
            // destroying it here would stop the scene-load coroutine.
            Destroy(gameObject);
        }
    }

    IEnumerator LoadDeathScene()
    {
        // WaitForSeconds uses scaled time, so a timeScale of zero holds back the scene change.
        yield return new WaitForSeconds(delayBeforeSceneChange);

        // The cursor is unlocked and shown so it is usable in the loaded scene.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        SceneManager.LoadScene(deathSceneName);
        if (destroyOnDeath)
        {
            Destroy(gameObject);
        }
    }
}
