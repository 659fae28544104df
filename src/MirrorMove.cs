/*
 * A mirror the player picks up by interacting with it. While held it is kinematic, parented to
 * holdPoint three units ahead, and rotated about its own z axis with R (reversed with left Shift
 * or left Alt). Interacting again or pressing F drops it back under its first parent.
 */
using UnityEngine;

public class MirrorMove : MonoBehaviour, IInteractable
{
    [Header("Settings")]
    public string interactionMessage = "Zvednout / Položit";
    public float pickupRange = 10f;
    public float rotationSpeed = 100f;
    public Transform holdPoint;

    private bool isHeld = false;
    private Transform originalParent;
    private Rigidbody rb;


    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Drop returns the mirror to the parent it had at start, keeping the world position it had
        // while held.
        originalParent = transform.parent;

    }

    void Update()
    {
        if (isHeld)
        {
            if (Input.GetKey(KeyCode.R))
            {
                float direction = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftAlt)) ? -1f : 1f;
                transform.Rotate(Vector3.forward * direction * rotationSpeed * Time.deltaTime, Space.Self);
            }
            if (Input.GetKeyDown(KeyCode.F))
            {
                Drop();
                pickupRange = 10;
                interactionMessage = "Zvednout";
            }
        }
    }

    public void OnInteract()
    {
        if (!isHeld)
        {
            Debug.Log("Pikap");
            Pickup();
            pickupRange = 10f;
            interactionMessage = "Položit";
        }
        else
        {
            Debug.Log("Drop");
            Drop();
            pickupRange = 10f;
            interactionMessage = "Zvednout";
        }
    }

    void Pickup()
    {
        // Without a holdPoint nothing changes, so isHeld stays false and the next interaction
        // tries to pick it up again.
        if (holdPoint == null)
        {
            Debug.LogError("PickupItem: chybí holdPoint! Nastav ho třeba na kameru.");
            return;
        }

        isHeld = true;
        rb.isKinematic = true;

        transform.SetParent(holdPoint);
        transform.localPosition = new Vector3(0, 0, 3);
        // Every pickup resets to this pose, discarding any rotation the mirror had before.
        transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
    }

    void Drop()
    {
        isHeld = false;
        // Turning kinematic off lets the mirror fall under physics from where it was released.
        rb.isKinematic = false;

        transform.SetParent(originalParent);
    }

    public string GetInteractionMessage()
    {
        return interactionMessage;
    }
}
