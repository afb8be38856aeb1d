/*
 * Animates a collectible star: the first child spins in place until UpStar marks it collected,
 * then it flies to a row at the top and turns to a fixed rotation. On collection the tag changes
 * from Stars to StarsMove, and that tag both stops a second collection and counts earlier ones.
 */
using UnityEngine;

public class MoveStar : MonoBehaviour
{
    private GameObject star;

    private bool downStar;
    private bool upStar;

    private float speedRotation = 150f;
    private float speedDown = 4f;
    private float speedUp = 4f;

    private Vector3 downEndPos = new Vector3(0, 0.4f, 0);
    private Vector3 upEndPos;

    private Vector3 endRotation;

    private Transform starTransform;

    public void DownStar()
    {
        downStar = true;
    }

    public void UpStar()
    {
        if(gameObject.tag == "StarsMove")
        {
            return;
        }
        if(PlayerPrefs.GetInt("Sound")==1)
        {
            GetComponent<AudioSource>().Play();
        }
        // Counted before this star is retagged, so the first star goes to x 3.1, the second to 3.7
        // and the third to 4.3.
        int movedStars = GameObject.FindGameObjectsWithTag("StarsMove").Length;
        upEndPos = new Vector3(3.1f + (0.6f * movedStars), 5, 2.7f);
        gameObject.tag = "StarsMove";
        // Snaps yaw down to a multiple of 72: 150 degrees gives 2 × 72 = 144.
        float y = (int)(starTransform.localRotation.eulerAngles.y / 72)*72;
        endRotation = new Vector3(90, y, 0);
        speedDown = 0f;
        downStar = false;
        upStar = true;
    }

    // Use this for initialization
    void Start()
    {
        star = transform.GetChild(0).gameObject;
        starTransform = star.transform;
        gameObject.tag = "Stars";
    }

    // Update is called once per frame
    void Update()
    {
        if (upStar)
        {
            starTransform.localRotation = Quaternion.Lerp(starTransform.localRotation, Quaternion.Euler(endRotation), speedRotation / 15 * Time.deltaTime);
        }
        else
        {
            starTransform.Rotate(Vector3.forward * Time.deltaTime * speedRotation);
        }
        if (downStar)
        {
            starTransform.localPosition = Vector3.Lerp(starTransform.localPosition, downEndPos, Time.deltaTime * speedDown);
        }
        if (upStar)
        {
            starTransform.position = Vector3.Lerp(starTransform.position, upEndPos, Time.deltaTime * speedUp);
        }

    }
}
