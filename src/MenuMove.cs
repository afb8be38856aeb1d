/*
 * Slides its object by a fixed offset: StartMoveMenu sets a target three times the given vector
 * away, and Update moves toward it at 5 units a second until the position matches. Requests made
 * while a slide runs are ignored, and myTransform is only set in Start, so StartMoveMenu needs
 * Start to have run.
 */
using UnityEngine;

public class MenuMove : MonoBehaviour
{
    public bool StartMove = true;
    private bool moveMenu;

    private float speedMoveMenu = 5f;
    private float moveMenuOn = 3f;

    private Transform myTransform;

    private Vector3 endPosMenu = Vector3.zero;

    public bool CurrentMove()
    {
        return moveMenu;
    }

    public void StartMoveMenu(Vector3 move)
    {
        if (!moveMenu)
        {
            endPosMenu = myTransform.position + move * moveMenuOn;
            moveMenu = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        endPosMenu = myTransform.position;
        if (StartMove)
        {
            StartMoveMenu(Vector3.left);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (moveMenu)
        {
            MoveMenu();
        }
    }

    void MoveMenu()
    {
        myTransform.position = Vector3.MoveTowards(myTransform.position, endPosMenu, Time.deltaTime * speedMoveMenu);
        if (myTransform.position == endPosMenu)
        {
            moveMenu = false;
        }
    }
}
