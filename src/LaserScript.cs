/*
 * Traces a laser from this object's forward every frame, in the editor as well. The ray bounces
 * off colliders tagged Mirror, the hit points are fed to the line renderer, and an optional effect
 * is moved to the beam's end.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class LaserScript : MonoBehaviour
{
    private LineRenderer lineRenderer;
    List<Vector3> positions = new List<Vector3>();
    public float maxDistance = 50f;
    public GameObject laserEndEffect;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    void Update()
    {
        positions.Clear();
        positions.Add(transform.position);
        RaycastToMirror(transform.position, transform.forward);

        lineRenderer.positionCount = positions.Count;
        lineRenderer.SetPositions(positions.ToArray());
        if (laserEndEffect != null)
        {
            laserEndEffect.transform.position = positions[positions.Count - 1];
        }
    }

    void RaycastToMirror(Vector3 origin, Vector3 dir)
    {
        // Caps the path at 11 points, so facing mirrors cannot recurse without end.
        if (positions.Count > 10) return;

        if (Physics.Raycast(origin, dir, out RaycastHit hit, maxDistance))
        {
            positions.Add(hit.point);

            if (hit.collider.CompareTag("Mirror"))
            {
                Vector3 reflectDir = Vector3.Reflect(dir, hit.normal);
                // Starting 0.01 along the reflected direction stops the ray from hitting the same
                // mirror surface again at distance zero.
                RaycastToMirror(hit.point + reflectDir * 0.01f, reflectDir);
            }
            else if (hit.collider.TryGetComponent(out ILaserReceiver receiver))
            {
                // A receiver is notified on every frame it stays in the beam.
                receiver.ReceiveLaser();
            }
        }
        else
        {
            positions.Add(origin + dir * maxDistance);
        }
    }
}
