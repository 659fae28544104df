/*
 * Keeps a two-point line renderer, in the editor too, drawn between pos1 and pos2 every frame; the
 * renderer's world-space setting decides whether these are world or local coordinates.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class LineRendererScript : MonoBehaviour
{
    public Vector3 pos1;
    public Vector3 pos2;

    private LineRenderer lr;
    void OnEnable()
    {
        lr = GetComponent<LineRenderer>();
    }

    void Update()
    {
        lr.SetPosition(0, pos1);
        lr.SetPosition(1, pos2);
    }
}
