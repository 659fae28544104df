/*
 * Raises onLaserReceived each time a laser ray hits this object, which can be every frame while
 * the object stays lit.
 */
using UnityEngine;
using UnityEngine.Events;

public class LaserReceiverScript : MonoBehaviour, ILaserReceiver
{
    public UnityEvent onLaserReceived;

    public void ReceiveLaser()
    {
        onLaserReceived?.Invoke();
    }
}
