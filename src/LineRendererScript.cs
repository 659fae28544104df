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
        Vector3 start = pos1;
        Vector3 end = pos2;

        // Requires the LineRenderer to have at least two positions.
        lr.SetPosition(0, start);
        lr.SetPosition(1, end);
    }
}
