/*
 * Fades a LineRenderer trail by shrinking its width, then destroys the object.
 */
using UnityEngine;

public class WeaponTrailScript : MonoBehaviour
{
    public float disappearSpeed = 5.0f;
    public float startWidth = 0.15f;

    private LineRenderer lr;

    private void Awake()
    {
        lr = GetComponent<LineRenderer>();
    }

    private void Update()
    {
        // At speed 5 and 60 fps, a width of 0.15 shrinks about 8% a frame and passes 0.01 after
        // roughly 31 frames.
        startWidth = Mathf.Lerp(startWidth, 0, Time.deltaTime * disappearSpeed);

        lr.startWidth = startWidth;
        lr.endWidth = startWidth;

        if (startWidth < 0.01)
            Destroy(gameObject);
    }
}
