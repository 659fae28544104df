/*
 * Casts a ray from the main camera every frame to find an IInteractable within range and shows its
 * message in a label, clearing the label when nothing is aimed at. Pressing E casts its own ray
 * first and calls OnInteract on whatever it hits.
 */
using UnityEngine;
using TMPro;

public class PlayerInteractionScript : MonoBehaviour
{
    public float range;
    private IInteractable interactable_current;

    public TextMeshProUGUI interactionText;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            RaycastHit hitInfoFirst;
            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hitInfoFirst, range))
            {
                if (hitInfoFirst.collider != null)
                {
                    IInteractable _tempOnHit;
                    if (hitInfoFirst.collider.gameObject.TryGetComponent<IInteractable>(out _tempOnHit))
                    {
                        _tempOnHit.OnInteract();
                    }
                }
            }
        }

        // This ray runs every frame, pressed or not, so the prompt follows the current aim; the E
        // interaction above does not read interactable_current.
        RaycastHit hitInfo;
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hitInfo, range))
        {
            if (hitInfo.collider != null)
            {
                IInteractable _tempOnHit;
                if (hitInfo.collider.gameObject.TryGetComponent<IInteractable>(out _tempOnHit))
                {
                    interactable_current = _tempOnHit;
                } else
                {
                    interactable_current = null;
                }
            } else
            {
                interactable_current = null;
            }
        } else
        {
            interactable_current = null;
        }

        if (interactable_current != null)
        {
            interactionText.text = interactable_current.GetInteractionMessage();
        } else
        {
            interactionText.text = "";
        }
    }
}
