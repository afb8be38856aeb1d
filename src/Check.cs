/*
 * Runs a probe along the laid rails ahead of the train. After a one-second wait it jumps to the
 * train's position and steps along +x each frame, turning or halting as its trigger hits with rail
 * pieces dictate. Star triggers raise a per-run count. A finish trigger locks the rails, enables
 * the Train components, and stores level progress and the best star count in PlayerPrefs before
 * reporting the result. StartMove arms a run; Disable, set at the finish, freezes movement but
 * still lets AddMoreStar animate a bonus star.
 */
using Firebase.Analytics;
using UnityEngine;

public class Check : MonoBehaviour
{
    /// <summary>
    /// Starts true so nothing moves until Update's wait after StartMove has elapsed.
    /// </summary>
    private bool stop = true;

    /// <summary>
    /// Added to the position each frame and compared by exact equality against the axis constants,
    /// so it must stay exactly one of Vector3.right, left, forward or back.
    /// </summary>
    private Vector3 direction;

    private GameObject currentRails;

    private bool endMove;

    private bool startWait;

    /// <summary>
    /// Seconds Update waits after StartMove before launching the probe.
    /// </summary>
    private float waitRails = 1f;

    private float elapsedWait;

    private bool addMoreStar;

    public bool Disable { get; set; }
    public int Stars { get; set; }

    public void StartMove()
    {
        // Stop stays true here, so the probe stands still until the timer in Update passes
        // waitRails.
        startWait = true;
        elapsedWait = 0.0f;
        stop = true;
    }

    public void StopMove()
    {
        stop = true;
    }

    public void AddMoreStar()
    {
        // Capped at three; a call at three stars changes nothing and logs no event.
        if (Stars < 3)
        {
            addMoreStar = true;
            Stars++;
            // SelectLevel is one-based and the saved key zero-based, so SelectLevel 1 writes
            // StarLevel0.
            SetStars(PlayerPrefs.GetInt("SelectLevel") - 1);
            PlayerPrefs.Save();
            FirebaseAnalytics.LogEvent("Button", "MoreStarDone", 1);
        }
    }

    void Start()
    {
        Disable = false;
    }

    void Update()
    {
        // This runs before the Disable check so the extra star still animates after the finish has
        // locked the probe. The flag is cleared, so one reward lifts one star.
        if (addMoreStar)
        {
            addMoreStar = false;
            GameObject.FindGameObjectsWithTag("Stars")[0].GetComponent<MoveStar>().UpStar();
        }
        if (Disable == true)
            return;

        if ((!endMove) && (!stop))
        {
            // The step is one world unit per frame, independent of Time.deltaTime.
            transform.position += direction;
        }

        if (startWait)
        {
            if ((elapsedWait += Time.deltaTime) > waitRails)
            {
                // Clearing the count here keeps stars from an earlier run from carrying over
                // before the probe copies the train's position.
                Stars = 0;
                GameObject.Find("Check").transform.localPosition = GameObject.Find("Train").transform.localPosition;
                direction = Vector3.right;
                stop = false;
                startWait = false;
                elapsedWait = 0.0f;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        GameObject otherObject = other.gameObject;
        Transform objTransform = otherObject.transform;
        // RailsUp and RailsLeft are matched by exact object name and exclude each other; Star and
        // Finish are checked independently.
        if (otherObject.name == "RailsUp")
            CollisionRailsUp(objTransform);
        else if (otherObject.name == "RailsLeft")
            CollisionRailsLeft(objTransform);
        if (otherObject.name == "Star")
            CollisionStar(objTransform);
        if (otherObject.name == "Finish")
            CollisionFinish();
    }

    /// <summary>
    /// Keeps the best result: with 2 stored, a run of 1 leaves 2, while a run of 3 writes 3.
    /// </summary>
    private void SetStars(int selectedLevel)
    {
        if (!PlayerPrefs.HasKey("StarLevel" + selectedLevel.ToString()))
        {
            PlayerPrefs.SetInt("StarLevel" + selectedLevel.ToString(), Stars);
        }
        else if (PlayerPrefs.GetInt("StarLevel" + selectedLevel.ToString()) < Stars)
        {
            PlayerPrefs.SetInt("StarLevel" + selectedLevel.ToString(), Stars);
        }
    }

    private void CollisionFinish()
    {
        foreach (var obj in GameObject.FindGameObjectsWithTag("Rails"))
            obj.GetComponent<Rails>().BlockClick();

        foreach (var obj in GameObject.FindGameObjectsWithTag("Train"))
            obj.GetComponent<Train>().enabled = true;

        foreach (var obj in GameObject.FindGameObjectsWithTag("Stars"))
            obj.GetComponent<MoveStar>().DownStar();

        var selectedLevel = PlayerPrefs.GetInt("SelectLevel") - 1;
        // Unlocks the next level only when progress is behind. With SelectLevel 3 and EndLevel 2,
        // EndLevel becomes 3; with EndLevel 5 it stays.
        if (PlayerPrefs.GetInt("EndLevel") <= selectedLevel)
        {
            PlayerPrefs.SetInt("EndLevel", selectedLevel + 1);
        }
        SetStars(selectedLevel);
        PlayerPrefs.Save();

        if (PlayerPrefs.GetInt("Sound") == 1)
            GetComponent<AudioSource>().Play();

        // endMove halts stepping, and Disable makes Update skip both movement and the launch
        // timer.
        endMove = true;
        Disable = true;

        GameObject.Find("Game Camera").GetComponent<AdMob>().SendAnalyticsData(PlayerPrefs.GetInt("SelectLevel"), Time.timeSinceLevelLoad, Stars);
    }

    private void CollisionStar(Transform objTransform)
    {
        objTransform.GetComponent<MoveStar>().DownStar();
        // No cap here; the finish saves whatever count the run reached.
        Stars++;
    }

    private void CollisionRailsUp(Transform objTransform)
    {
        // A straight piece at 0 or 180 degrees carries only z travel, so x travel halts; at 90 or
        // 270 the reverse holds. Angles are rounded to whole degrees first.
        if ((Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 0) || (Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 180))
        {
            if ((direction == Vector3.right) || (direction == Vector3.left))
            {
                StopMove();
                return;
            }
        }
        if ((Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 90) || (Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 270))
        {
            if ((direction == Vector3.forward) || (direction == Vector3.back))
            {
                StopMove();
                return;
            }
        }
    }

    private void CollisionRailsLeft(Transform objTransform)
    {
        // Each corner rotation accepts two entry directions and turns them. At 0 degrees, travel
        // back becomes right and travel left becomes forward; any other entry stops the probe. A
        // rotation off the four right angles changes nothing.
        if (Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 0)
        {
            if (direction == Vector3.back)
                direction = Vector3.right;
            else if (direction == Vector3.left)
                direction = Vector3.forward;
            else
                StopMove();
        }

        if (Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 90)
        {
            if (direction == Vector3.left)
                direction = Vector3.back;
            else if (direction == Vector3.forward)
                direction = Vector3.right;
            else
                StopMove();
        }

        if (Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 180)
        {
            if (direction == Vector3.right)
                direction = Vector3.back;
            else if (direction == Vector3.forward)
                direction = Vector3.left;
            else
                StopMove();
        }

        if (Mathf.RoundToInt(objTransform.rotation.eulerAngles.y) == 270)
        {
            if (direction == Vector3.back)
                direction = Vector3.left;
            else if (direction == Vector3.right)
                direction = Vector3.forward;
            else
                StopMove();
        }
    }
}
