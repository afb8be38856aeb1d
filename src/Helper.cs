/*
 * Marks cells of the board: Help logs an analytics event, removes markers tagged Helper, then
 * places one objHelper copy on each cell whose value in the Generation map is 1 or 2.
 */
using UnityEngine;

public class Helper : MonoBehaviour
{
    public GameObject objHelper;
    private int[,] map;

    public void Help()
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Button", "HelpDone", 1);
        foreach (GameObject marker in GameObject.FindGameObjectsWithTag("Helper"))
        {
            Destroy(marker);
        }
        map = GetComponent<Generation>().MapArr;
        for (int y = 0; y < 8; y++)
        {
            for (int x = 1; x < 9; x++)
            {
                if (map[y, x] == 1 || map[y, x] == 2)
                {
                    // Array column x runs 1 to 8 and row y 0 to 7, each shifted down by one, so
                    // cell [0,1] lands at world (0, 0, -1).
                    Instantiate(objHelper, new Vector3(x - 1, 0, y - 1), Quaternion.identity);
                }
            }
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
