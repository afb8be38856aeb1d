/*
 * Builds the level select menu on start: it caps the frame rate at 30 with vSync off, shows one of
 * three background planes chosen by the stored selected level, numbers the 45 level buttons, then
 * unlocks and decorates them from saved progress. AddLevels and LoadLevels walk the same
 * GroupLevel1 to 3, three pages, five buttons layout in the same order, so a button's number and
 * its progress index always refer to the same slot. A leftover Game Camera object is destroyed,
 * and Escape quits.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        SelectTheme();
        AddLevels();
        LoadLevels();
        if (GameObject.Find("Game Camera"))
        {
            Destroy(GameObject.Find("Game Camera"));
        }
    }

    void SelectTheme()
    {
        // GetInt gives 0 when the key is missing, so a fresh install shows the first plane; the
        // three branches together cover every integer.
        int level = PlayerPrefs.GetInt("SelectLevel");
        GameObject plane = GameObject.Find("Planes");
        if (level <= 15)
        {
            plane.transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (level >= 16 && level <= 30)
        {
            plane.transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (level >= 31)
        {
            plane.transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    void AddLevels()
    {
        int currentLevel = 0;
        for (int i = 0; i < 3; i++)
        {
            GameObject group = GameObject.Find("GroupLevel" + (i + 1));
            for (int j = 0; j < 3; j++)
            {
                Transform page = group.transform.GetChild(0).GetChild(j);
                for (int k = 0; k < 5; k++)
                {
                    // Buttons are numbered from 1, so group 2, page 1, slot 1 gets 16.
                    currentLevel++;
                    page.GetChild(k).GetComponent<Button>().SetLevel(currentLevel);
                    page.GetChild(k).GetChild(0).GetComponent<Number>().CreateNumbers(currentLevel);
                }
            }
        }
    }

    void LoadLevels()
    {
        if (!PlayerPrefs.HasKey("EndLevel"))
        {
            PlayerPrefs.SetInt("EndLevel", 0);
        }
        PlayerPrefs.Save();
        int endLevel = PlayerPrefs.GetInt("EndLevel");
        int currentLevel = 0;
        for (int i = 0; i < 3; i++)
        {
            GameObject group = GameObject.Find("GroupLevel" + (i + 1));
            for (int j = 0; j < 3; j++)
            {
                Transform page = group.transform.GetChild(0).GetChild(j);
                for (int k = 0; k < 5; k++)
                {
                    // Progress indexes start at 0, unlike the button numbers: with EndLevel 3,
                    // buttons 1 to 3 show their saved stars, button 4 is only unlocked, and later
                    // buttons lose their collider so they cannot be clicked.
                    if (currentLevel < endLevel)
                    {
                        page.GetChild(k).Find("Lock").gameObject.SetActive(false);
                        page.GetChild(k).Find("stars").gameObject.SetActive(true);
                        int countStar = PlayerPrefs.GetInt("StarLevel" + currentLevel);
                        // Star children fill from the last: one star shows child 2, three stars
                        // show all of them.
                        if (countStar >= 1)
                        {
                            page.GetChild(k).Find("stars").GetChild(2).gameObject.SetActive(true);
                        }
                        if (countStar >= 2)
                        {
                            page.GetChild(k).Find("stars").GetChild(1).gameObject.SetActive(true);
                        }
                        if (countStar >= 3)
                        {
                            page.GetChild(k).Find("stars").GetChild(0).gameObject.SetActive(true);
                        }
                    }
                    else if (currentLevel == endLevel)
                    {
                        page.GetChild(k).Find("Lock").gameObject.SetActive(false);
                    }
                    else
                    {
                        page.GetChild(k).GetComponent<Collider>().enabled = false;
                    }
                    currentLevel++;
                }
            }
        }
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
