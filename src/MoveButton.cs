/*
 * Animates a press: on activation the object moves down by moveDistance in local space and back up
 * at moveSpeed. Further activations are ignored until it is back at its start.
 */
using System.Collections;
using UnityEngine;

public class MoveButton : MonoBehaviour
{
    [SerializeField] private float moveDistance = 10f;
    [SerializeField] private float moveSpeed = 5f;

    private Vector3 startPos;
    private bool isMoving = false;

    private void Start()
    {
        startPos = transform.localPosition;
    }

    public void OnActivated()
    {
        if (!isMoving)
        {
            StartCoroutine(MoveDownAndUp());
        }
    }

    private IEnumerator MoveDownAndUp()
    {
        isMoving = true;

        Vector3 targetPos = startPos - new Vector3(0, moveDistance, 0);

        // With distance 10 and speed 5, each leg takes about 2 seconds. The 0.01 tolerance ends a
        // leg, and the final assignment snaps the object exactly to the start.
        while (Vector3.Distance(transform.localPosition, targetPos) > 0.01f)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, moveSpeed * Time.deltaTime);
            yield return null;
        }

        while (Vector3.Distance(transform.localPosition, startPos) > 0.01f)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPos, moveSpeed * Time.deltaTime);
            yield return null;
        }

        transform.localPosition = startPos;
        isMoving = false;
    }
}
