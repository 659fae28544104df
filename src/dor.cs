/*
 * Slides the object along world x by moveAmount once StartMoving has been called, with the sign of
 * moveSpeed setting the direction.
 */
using UnityEngine;

public class dor : MonoBehaviour
{
    public float moveAmount;
    public float moveSpeed;

    bool move;

    float targetPos;
    void Start()
    {
        if(moveSpeed > 0)
        {
            // Example: with x 0, moveAmount 4 and moveSpeed -1 the target is -4, approached at 1
            // unit per second until x is no longer above it.
            targetPos = transform.position.x + moveAmount;

        }
        else
        {
            targetPos = transform.position.x - moveAmount;
        }
    }

    void Update()
    {
        if (moveSpeed > 0)
        {
            if (move)
            {
                if (transform.position.x < targetPos)
                { transform.position += new Vector3(Time.deltaTime * moveSpeed, 0, 0); }
            }
        }
        else
        {
            if (move)
            {
                if (transform.position.x > targetPos)
                { transform.position += new Vector3(Time.deltaTime * moveSpeed, 0, 0); }
            }
        }
    }

    public void StartMoving()
    {
        move = true;
    }
}
