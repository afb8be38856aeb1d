/*
 * Runs the hint pointer for the first level: a marker bounces over the first of nine picked rail
 * pieces that is not yet turned to its target angle, and is moved 100 units up once all nine are
 * right. Init runs once on the first frame where the selected level is 1, then every frame
 * SelectRails chooses the piece and MovingPointing animates the marker.
 */
using UnityEngine;

public class Training : MonoBehaviour
{
    bool end;
    GameObject point;

    GameObject[] objs;

    private bool first = true;
    private Vector3[] pointer = new Vector3[2];

    GameObject[] rails;

    int currentAnimation = 1;
    int currentRails = -1;

    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.GetInt("SelectLevel") != 1)
        {
            return;
        }
        if (first)
        {
            Init();
        }

        SelectRails();
        MovingPointing();
    }

    void Init()
    {
        first = false;
        objs = GameObject.FindGameObjectsWithTag("Rails");
        point = GameObject.Find("pointing");
        // The nine pieces are picked by position in the array FindGameObjectsWithTag returned, so
        // these indexes depend on that order.
        rails = new[] { objs[8], objs[16], objs[17], objs[18], objs[19], objs[20], objs[21], objs[22], objs[23] };

        SelectRails();

    }

    bool CheckRails(int i)
    {
        // Target angles: piece 0 must be at 270, piece 1 at 90, and the rest at either 90 or 270.
        if (i == 0)
        {
            if (Mathf.RoundToInt(rails[i].transform.eulerAngles.y) == 270)
            {
                return true;
            }
        }

        if (i == 1)
        {
            if (Mathf.RoundToInt(rails[i].transform.eulerAngles.y) == 90)
            {
                return true;
            }
        }

        if (i > 1)
        {
            if (Mathf.RoundToInt(rails[i].transform.eulerAngles.y) == 90 || Mathf.RoundToInt(rails[i].transform.eulerAngles.y) == 270)
            {
                return true;
            }
        }
        return false;
    }

    void SelectRails()
    {
        for (int i = 0; i < rails.Length; i++)
        {
            if (i == 0)
            {
                // Angles are rounded to whole degrees so rotation leftovers do not block a match.
                if (Mathf.RoundToInt(rails[i].transform.eulerAngles.y) != 270)
                {
                    // The pointer is moved only when the chosen piece changes, so the bounce is
                    // not restarted every frame.
                    if (currentRails != i)
                    {
                        PutPointer(rails[i].transform.position);
                    }
                    currentRails = i;
                    return;
                }
            }

            if (i == 1)
            {
                if (Mathf.RoundToInt(rails[i].transform.eulerAngles.y) != 90)
                {
                    if (currentRails != i)
                    {
                        PutPointer(rails[i].transform.position);
                    }
                    currentRails = i;
                    return;
                }
            }

            if (i > 1)
            {
                if (Mathf.RoundToInt(rails[i].transform.eulerAngles.y) != 90)
                {
                    if (Mathf.RoundToInt(rails[i].transform.eulerAngles.y) != 270)
                    {
                        if (currentRails != i)
                        {
                            PutPointer(rails[i].transform.position);
                        }
                        currentRails = i;
                        return;
                    }
                }
            }
            
            // end is true only while every piece checked so far is at its target, so it is still
            // true after the loop only when all nine are.
            end = CheckRails(i);
            if(!end)
            {
                return;
            }


        }
        if (end)
        {
            point.transform.position = Vector3.up * 100;
        }
        end = false;
    }

    /// <summary>
    /// The bounce runs between a point 0.3 above the piece and a point 0.3 further back.
    /// </summary>
    void PutPointer(Vector3 pos)
    {
        point.transform.position = (pos + Vector3.up * 0.3f);
        pointer[0] = point.transform.position;
        pointer[1] = point.transform.position + Vector3.back * 0.3f;
    }

    void MovingPointing()
    {
        // At 0.02 units a frame the 0.3 gap takes 15 frames each way; within 0.005 the marker
        // snaps onto the end and turns back.
        point.transform.position = Vector3.MoveTowards(point.transform.position, pointer[currentAnimation], 0.02f);
        if (Vector3.Distance(point.transform.position, pointer[currentAnimation]) < 0.005f)
        {
            point.transform.position = pointer[currentAnimation];
            currentAnimation = currentAnimation == 1 ? 0 : 1;
        }
    }
}
