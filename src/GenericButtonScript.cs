/*
 * An interactable that plays its sound and raises onActivatedEvent on every use, and returns a
 * fixed prompt text.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericButtonScript : MonoBehaviour, IInteractable
{
    public UnityEvent onActivatedEvent;
    public string interactionMessage;

    public AudioClip Sound;

    private AudioSource audioSource;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        audioSource.playOnAwake = false;
        // A spatial blend of 0 plays the sound as 2D, so it is equally loud wherever the listener
        // stands.
        audioSource.spatialBlend = 0f;

    }
    public void OnInteract()
    {
        audioSource.PlayOneShot(Sound);
        onActivatedEvent?.Invoke();
    }

    public string GetInteractionMessage()
    {
        return interactionMessage;
    }
}
