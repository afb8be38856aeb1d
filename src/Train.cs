/*
 * Moves a train along the rail grid: each frame it accelerates, steps forward, turns toward its
 * current heading and, once aligned, snaps its sideways coordinate to the grid. Entering a trigger
 * named RailsLeft stores that piece, and the next Update asks its Rails component for a new
 * heading and clears it. Only the object named Train collects stars, plays its sound and
 * particles, and finishes the level.
 */
using UnityEngine;

public class Train : MonoBehaviour
{

    public bool Winner { get; set; }

    private float currentAcceleration;

    private Transform myTransform;

    float Speed = 0.07f;

    float SpeedDirection = 140f;

    float Acceleration = 0.04f;

    private Vector3 direction;

    GameObject currentRails;

    // Use this for initialization
    void Start()
    {
        Winner = false;
        myTransform = transform;
        if (gameObject.name == "Train")
        {
            if (PlayerPrefs.GetInt("Sound") == 1)
            {
                GetComponent<AudioSource>().Play();
            }
        }
        direction = myTransform.forward;
        if (gameObject.name == "Train")
        {
            transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Movement is per frame, not per second: acceleration grows 0.04 a frame, so full speed of
        // 0.07 units a frame comes after about 25 frames.
        if (currentAcceleration < 1)
        {
            currentAcceleration += Acceleration;
        }
        else
        {
            currentAcceleration = 1;
        }
        myTransform.Translate(Vector3.forward * Speed * currentAcceleration);
        // At full speed the turn limit is 0.07 × 140 = 9.8 degrees per frame.
        myTransform.rotation = Quaternion.RotateTowards(myTransform.rotation, Quaternion.LookRotation(direction), Speed * currentAcceleration * SpeedDirection);

        if (Quaternion.LookRotation(direction) == myTransform.rotation)
        {
            FixedSidePosition();
        }

        if (currentRails)
        {
            direction = currentRails.GetComponent<Rails>().GetDirection(myTransform.forward);
            currentRails = null;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        string nameObj = other.gameObject.name;
        if (nameObj == "RailsLeft")
        {
            currentRails = other.gameObject;
        }
        else if ((gameObject.name == "Train") && (nameObj == "Star"))
        {
            other.GetComponent<MoveStar>().UpStar();
        }
        else if ((gameObject.name == "Train") && (nameObj == "Finish"))
        {
            CollisionFinish();
        }
    }
    void CollisionFinish()
    {
        Winner = true;

        GameObject.Find("Winner").GetComponent<MenuMove>().StartMoveMenu(Vector3.left);


        int star = GameObject.Find("Check").GetComponent<Check>().Stars;

        // GameObject.Find sees only active objects, so once the help button is hidden, later
        // finishes skip this block.
        if (GameObject.Find("Button_Help"))
        {
            if (star >= 3)
            {
                GameObject.Find("Button_Help").SetActive(false);
            }
            else
            {
                GameObject.Find("Button_Help").GetComponent<ButtonRotation>().StartRotationWait(1f);
            }
        }

    }

    void FixedSidePosition()
    {
        float newPosX = myTransform.position.x;
        float newPosZ = myTransform.position.z;
        // Heading along x snaps z to a whole number and heading along z snaps x, keeping the train
        // centred on a track line.
        if (myTransform.forward == Vector3.right || myTransform.forward == Vector3.left)
        {
            newPosZ = Mathf.Round(newPosZ);
        }
        else if (myTransform.forward == Vector3.back || myTransform.forward == Vector3.forward)
        {
            newPosX = Mathf.Round(newPosX);
        }

        myTransform.position = new Vector3(newPosX, myTransform.position.y, newPosZ);
    }

}
