/*
 * Forwards any shot hit to the Inspector-assigned onShotEvent and ignores the shot's origin.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnShooReEventRouter : MonoBehaviour, IShootable
{
    public UnityEvent onShotEvent;

    public void onShot(Vector3 origin)
    {
        onShotEvent?.Invoke();
    }
}
