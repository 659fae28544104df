/*
 * Fires a configurable event when a collider tagged Player enters this trigger, and exposes a
 * stored message string.
 */
using UnityEngine;
using UnityEngine.Events;

public class walkIn : MonoBehaviour
{
    public UnityEvent onActivatedEvent;
    public string interactionMessage;

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            onActivatedEvent?.Invoke();
        }
    }
    public string GetInteractionMessage()
    {
        return interactionMessage;
    }
}
