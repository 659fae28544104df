/*
 * Raises or lowers this object once by a set height after StartMoving is called, taking the
 * direction from the sign of moveSpeed.
 */
using UnityEngine;

public class VytahScript : MonoBehaviour
{
    public float moveAmount;
    public float moveSpeed;
    private bool move;
    private float targetPos;
    void Start()
    {
        // The target is fixed once at start: y 0, moveAmount 5 and moveSpeed -2 give target -5,
        // reached in 2.5 seconds.
        if (moveSpeed > 0) targetPos = transform.position.y + moveAmount;
        else targetPos = transform.position.y - moveAmount;
    }

    void Update()
    {
        if (moveSpeed > 0)
        {
            if (move && transform.position.y < targetPos)
            {
                transform.position += new Vector3(0, Time.deltaTime * moveSpeed, 0);
            }
        }
        else if(move && transform.position.y > targetPos)
        {
            transform.position += new Vector3(0, Time.deltaTime * moveSpeed, 0);
        }
    }

    public void StartMoving()
    {
        move = true;
    }
}
