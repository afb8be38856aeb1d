/*
 * Runs every clickable 3D button. Each button chooses its action from its object name with the
 * "Button_" prefix removed, and any unknown name counts as a level button. PressButton flips after
 * each handled click, and Pause and Sound receive its value from before the flip as their mode.
 * Menu references are found once, on the first Update. Settings and the selected level are stored
 * in PlayerPrefs, and each action is logged to Firebase Analytics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class Button : MonoBehaviour
{
    // Скорость вращения в меню
    private float speedRotation = 400f;
    // Хрень
    private bool firstUpdate = true;
    // Уровень для этой кнопке
    private int LevelForButton;
    // Описание меню
    private MenuMove menu;
    // Описание меню паузы
    private GameObject menuPause;
    // Начальное положение кнопки
    private Vector3 startPosition;
    // Это кнопка нажата или нет
    public bool PressButton { get; set; }

    #region Данные
	
    /// <summary>
    /// Задать уровень этой кнопке
    /// </summary>
    public void SetLevel(int lvl)
    {
        LevelForButton = lvl;
    }

    /// <summary>
    /// Получить имя кнопки
    /// </summary>
    private string GetNameButton()
    {
        // Replace removes every occurrence, for example "Button_NextLvl" becomes "NextLvl".
        return name.Replace("Button_", string.Empty);
    }
	#endregion

	#region Unity
    void Start()
    {
        #region Что бы подсказка отображалась или нет.
        PressButton = false;
        // Level 1 gets no hint button.
        if ((GetNameButton() == "Help") && (PlayerPrefs.GetInt("SelectLevel") == 1))
        {
            Destroy(gameObject);
        }
        #endregion

        // Saved for Reset, which the next-level and restart actions call on the pause button.
        startPosition = transform.localPosition;

        // Если звук выключен, то одно нажатие
        if (name == "Button_Sound" && PlayerPrefs.GetInt("Sound") == 0)
        {
            transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            PressButton = true;
        }
    }

    void Update()
    {
        // The lookups run once. Menu and menuPause stay null in scenes without those objects, and
        // the Next, Back and Pause actions depend on them.
        if (firstUpdate)
        {
            if (GameObject.Find("Pause"))
            {
                menuPause = GameObject.Find("Pause");
            }

            if (GameObject.Find("Menu"))
            {
                menu = GameObject.Find("Menu").GetComponent<MenuMove>();
            }

            firstUpdate = false;
        }
    }
    #endregion

    /// <summary>
    /// Нажали кнопку
    /// </summary>
    void OnMouseDown() 
    {
        Click();
    }

    /// <summary>
    /// Востановить начальной положение
    /// </summary>
    public void Reset()
    {
        transform.localPosition = startPosition;
    }

    /// <summary>
    /// Произвести действие кнопки
    /// </summary>
    public void Click()
    {
        #region Действия кнопочек

        if (GetNameButton() == "Next")
        {
            menu.StartMoveMenu(Vector3.left);
        }
        else if (GetNameButton() == "NextLvl")
        {
            NextLevelButton();
        }
        else if (GetNameButton() == "Back")
        {
            menu.StartMoveMenu(Vector3.right);
        }
        else if (GetNameButton() == "Menu")
        {
            MenuButton();
        }
        else if (GetNameButton() == "Help")
        {
            HelpButton();
        }
        else if (GetNameButton() == "Restart")
        {
            RestartButton();
        }
        else if (GetNameButton() == "Admin")
        {
            PlayerPrefs.DeleteAll();
        }
        else if (GetNameButton() == "Pause")
        {
            // Если меню не двигается
            if (!menuPause.GetComponent<MenuMove>().CurrentMove() && !GameObject.Find("Train").GetComponent<Train>().Winner)
            {
                // Крутим кнопку
                this.transform.GetComponent<ButtonRotation>().StartRotation();
                Pause(PressButton);
            }
            else return;
        }
        else if (GetNameButton() == "Sound")
        {
            this.transform.GetComponent<ButtonRotation>().StartRotation();
            Sound(PressButton);
        }
        else
        {
            LevelButtons();
        }
        // Flipped after the action, so the next Pause or Sound click passes the opposite mode.
        PressButton = !PressButton;

        #endregion
    }

    /// <summary>
    /// Button_Menu
    /// </summary>
    private void MenuButton()
    {
        // LoadScene completes on a later frame, so the analytics call below still runs.
        SceneManager.LoadScene(1);
        FirebaseAnalytics.LogEvent("Button", name.Replace("Button_", string.Empty), 1);
    }

    /// <summary>
    /// Button_Help
    /// </summary>
    private void HelpButton()
    {
        // Only starts the rewarded video. The hint itself comes from AdMob after the video closes
        // with a reward.
        GameObject.Find("Game Camera").GetComponent<AdMob>().HelpAd();

        FirebaseAnalytics.LogEvent("Button", name.Replace("Button_", string.Empty), 1);
    }

    /// <summary>
    /// Button_NextLvl
    /// </summary>
    private void NextLevelButton()
    {
        // Past level 2, an interstitial may be shown. Level 44 becomes 45 and loads scene 2. Level
        // 45 stays 45 and returns to scene 1.
        int level = PlayerPrefs.GetInt("SelectLevel");

        //показ межстраничной рекламы

        if (level > 2)
        {
            GameObject.Find("Game Camera").GetComponent<AdMob>().AdShow();
        }

        if (level < 45)
        {
            PlayerPrefs.SetInt("SelectLevel", level + 1);
        }

        GameObject.Find("Button_Pause").GetComponent<Button>().Reset();

        if(level >= 45)
            SceneManager.LoadScene(1);
        else
            SceneManager.LoadScene(2);

        PlayerPrefs.Save();
        FirebaseAnalytics.LogEvent("Button", "Next", 1);
    }

    /// <summary>
    /// Button_Restart
    /// </summary>
    void RestartButton()
    {
        FirebaseAnalytics.LogEvent("Button", "Restart", 1);
        // Reloads the current scene by build index, which restarts the level.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        GameObject.Find("Button_Pause").GetComponent<Button>().Reset();
    }

    /// <summary>
    /// Button_Level
    /// </summary>
    void LevelButtons()
    {
        // The level number comes from the Number component on the first child.
        int level = transform.GetChild(0).GetComponent<Number>().GetCurrentNumber();
        PlayerPrefs.SetInt("SelectLevel", level);
        PlayerPrefs.Save();
        SceneManager.LoadScene(2);

        FirebaseAnalytics.LogEvent("Button", "Levels", level);
    }

    /// <summary>
    /// Положить или поднять меню передачи информации
    /// </summary>
    void Pause(bool pause)
    {
        // False means entering the pause: the menu slides right, trains stop and the timer stops.
        // True reverses all three. The logged value is 1 when pausing.
        FirebaseAnalytics.LogEvent("Button", "Pause", pause ? 0 : 1);

        
        // Прокрутка в меню
        if (!pause)
        {
            menuPause.GetComponent<MenuMove>().StartMoveMenu(Vector3.right);
        }
        else
        {
            menuPause.GetComponent<MenuMove>().StartMoveMenu(Vector3.left);
        }

        // Отключение или включение паравоза
        GameObject[] trains = GameObject.FindGameObjectsWithTag("Train");
        // Trains are switched only while Check.Disable is true, and the Check lookup is repeated
        // for each train.
        foreach (GameObject train in trains)
            if (GameObject.Find("Check").GetComponent<Check>().Disable)
                train.GetComponent<Train>().enabled = pause;

        // Отключение или включение рельс
        GameObject[] rails = GameObject.FindGameObjectsWithTag("Rails");
        // Each rail's Pause is called the same way when pausing and when resuming.
        foreach (GameObject rail in rails)
            rail.GetComponent<Rails>().Pause();

        // Выключить/включить таймер
        if (pause)
            GameObject.Find("Check").GetComponent<Check>().StartMove();
        else
            GameObject.Find("Check").GetComponent<Check>().StopMove();

    }

    /// <summary>
    /// Выключение звука
    /// </summary>
    void Sound(bool sound)
    {
        // True stores 1 and starts sound, false stores 0 and silences it. The setting is saved
        // before the audio changes.
        FirebaseAnalytics.LogEvent("Button", "Sound", sound ? 1 : 0);

        if (sound)
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
        }
        PlayerPrefs.Save();

        if (sound)
        {
            // Музыка включается
            GameObject.Find("Music").GetComponent<AudioSource>().Play();

            // Если существует Train и он работает
            if (GameObject.Find("Train") &&
               GameObject.Find("Train").GetComponent<Train>().enabled)
            {
                // Train audio restarts only if the Train component is enabled, so a train disabled
                // by the pause stays quiet.
                GameObject.Find("Train").GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            // Музыка отключается
            GameObject.Find("Music").GetComponent<AudioSource>().Pause();
            // Остановка Train
            if (GameObject.Find("Train"))
            {
                GameObject.Find("Train").GetComponent<AudioSource>().Stop();
            }

            // Остановка автоостановки
            if (GameObject.Find("Check"))
            {
                GameObject.Find("Check").GetComponent<AudioSource>().Stop();
            }

            // Остановка выигрыша звезд
            GameObject[] stars = GameObject.FindGameObjectsWithTag("Stars");
            // Stops every object tagged "Stars"; the music above is paused instead of stopped.
            foreach (GameObject star in stars)
            {
                star.GetComponent<AudioSource>().Stop();
            }
        }
    }
}
