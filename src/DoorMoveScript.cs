/*
 * Slides the object along world z by moveAmount once StartMoving has been called, with the sign of
 * moveSpeed choosing the direction.
 */
using UnityEngine;

public class DoorMoveScript : MonoBehaviour
{
    public float moveAmount;
    public float moveSpeed;

    bool move;

    float targetPos;
    void Start()
    {
        if(moveSpeed > 0)
        {
            // Example: with z 5, moveAmount 3 and moveSpeed 2 the target is 8, approached at 2
            // units per second and possibly passed by one frame's step. With moveSpeed 0 the
            // target is 2 and the door never moves.
            targetPos = transform.position.z + moveAmount;

        }
        else
        {
            targetPos = transform.position.z - moveAmount;
        }
    }

    void Update()
    {
        if (moveSpeed > 0)
        {
            if (move)
            {
                if (transform.position.z < targetPos)
                { transform.position += new Vector3(0, 0, Time.deltaTime * moveSpeed); }
            }
        }
        else
        {
            if (move)
            {
                if (transform.position.z > targetPos)
                { transform.position += new Vector3(0, 0, Time.deltaTime * moveSpeed); }
            }
        }
    }

    public void StartMoving()
    {
        move = true;
    }
}
