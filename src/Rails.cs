/*
 * A clickable rail piece that turns a quarter turn clockwise per click and tells a passing train
 * which way to go. vectorId indexes the four headings in clockwise order; Start takes it from the
 * piece's initial facing, a click advances it, and Update rotates the piece toward it at
 * speedRotation degrees a second unless paused. GetDirection maps a train's heading to its exit
 * heading for the current vectorId.
 */
using UnityEngine;

public class Rails : MonoBehaviour

{
    Vector3[] vectors = new[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
    private int vectorId = 0;
    private Transform thisTransform;
    private bool moveRotation = false;

    private bool pause;

    public float speedRotation = 250;

    public bool Click = true;


    public Vector3 GetDirection(Vector3 startDirection)
    {
        // Rounding removes float drift in the train's forward vector so the exact comparisons
        // below can match.
        startDirection = new Vector3(Mathf.Round(startDirection.x), Mathf.Round(startDirection.y), Mathf.Round(startDirection.z));
        // Each orientation turns exactly two incoming headings: with vectorId 0 a train heading
        // left leaves forward and one heading back leaves right. Any other heading is returned
        // unchanged at the end.
        if (vectorId == 0)
        {
            if (startDirection == Vector3.left)
            {
                return Vector3.forward;
            }
            if (startDirection == Vector3.back)
            {
                return Vector3.right;
            }
        }
        else if (vectorId == 1)
        {
            if (startDirection == Vector3.left)
            {
                return Vector3.back;
            }
            if (startDirection == Vector3.forward)
            {
                return Vector3.right;
            }
        }

        else if (vectorId == 2)
        {
            if (startDirection == Vector3.right)
            {
                return Vector3.back;
            }
            if (startDirection == Vector3.forward)
            {
                return Vector3.left;
            }
        }

        else if (vectorId == 3)
        {
            if (startDirection == Vector3.right)
            {
                return Vector3.forward;
            }
            if (startDirection == Vector3.back)
            {
                return Vector3.left;
            }
        }

        return startDirection;

    }

    public void BlockClick()
    {
        Click = false;
    }

    public void Pause()
    {
        pause = !pause;
    }

    // Use this for initialization
    void Start()
    {

        thisTransform = transform;
        for (int i = 0; i < vectors.Length; i++)
        {
            // If the facing matches none of the four headings, vectorId stays 0 and Update turns
            // the piece to forward.
            if (thisTransform.forward == vectors[i])
            {
                vectorId = i;
                break;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (!pause)
        {
            thisTransform.rotation = Quaternion.RotateTowards(thisTransform.rotation, Quaternion.LookRotation(vectors[vectorId]), Time.deltaTime * speedRotation);
            // moveRotation stays true while the piece is still turning, and OnMouseDown ignores
            // clicks until it settles.
            if (thisTransform.rotation == Quaternion.LookRotation(vectors[vectorId]))
            {
                moveRotation = false;
            }
            else
            {
                moveRotation = true;
            }
        }
    }

    void OnMouseDown()
    {
        // Clicks count only while the pause button is not pressed; after the turn, Check.StartMove
        // is called if a Check object is found.
        if (!GameObject.Find("Button_Pause").GetComponent<Button>().PressButton)
        {
            if (!moveRotation && Click)
            {
                vectorId++;
                if (vectorId >= vectors.Length)
                {
                    vectorId = 0;
                }
                if (GameObject.Find("Check"))
                {
                    GameObject.Find("Check").GetComponent<Check>().StartMove();
                }
            }
        }

    }

}
