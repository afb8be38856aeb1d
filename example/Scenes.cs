/*
 * Builds the menu and game scenes as object trees in code and registers each builder with the
 * engine under a build index. Make creates and places each object, and Prefab turns one into an
 * inactive, tagged template for Instantiate. The engine runs a builder with Awake held back, then
 * wakes the behaviours of active objects once it returns, so scripts can look up anything in the
 * scene.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The two scenes, built in code with the names, tags, hierarchy, components and field values
/// that the scripts look up, as the engine would load them from scene files.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registers the level menu as scene 1 and the game as scene 2.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(1, Menu);
        Engine.RegisterScene(2, Game);
    }

    /// <summary>
    /// The active piece at that board point.
    /// </summary>
    public static GameObject PieceAt(float x, float z)
    {
        // Compares each world position with == against the point at height 0, among active objects
        // tagged Rails, so the inactive prefabs are never returned; null when nothing sits there.
        // Generation puts column 3, row 2 at (2, 0, 1), so "tap 2 1" finds that piece.
        return GameObject.FindGameObjectsWithTag("Rails").FirstOrDefault(r => r.transform.position == new Vector3(x, 0, z));
    }

    /// <summary>
    /// An object at a local position under its parent, with components of those types.
    /// </summary>
    public static GameObject Make(string name, GameObject parent, float x, float y, float z, params Type[] components)
    {
        GameObject obj = new GameObject(name);
        // The parent is set before the position because the parent setter keeps the world
        // position; in the reverse order the given local coordinates would end up as world ones.
        obj.transform.parent = parent?.transform;
        obj.transform.localPosition = new Vector3(x, y, z);
        foreach (Type type in components)
        {
            obj.AddComponent(type);
        }
        return obj;
    }

    /// <summary>
    /// An object that Instantiate copies; inactive, so the scene itself never sees it.
    /// </summary>
    static GameObject Prefab(string name, string tag, float size, params Type[] components)
    {
        GameObject obj = Make(name, null, 0, 0, 0, components);
        obj.tag = tag;
        // Turned off before the build ends, so the Wake that follows the build skips its
        // behaviours; only the active clones made by Instantiate get Awake and Start.
        obj.SetActive(false);
        if (size > 0)
        {
            // Skipped for size 0, which the help marker uses because it has no Collider for
            // GetComponent to return.
            obj.GetComponent<Collider>().size = Vector3.one * size;
        }
        return obj;
    }

    static void Menu()
    {
        Make("Main Camera", null, 0, 10, 0, typeof(MainMenu));
        GameObject planes = Make("Planes", null, 0, -1, 0);
        for (int i = 1; i <= 3; i++)
        {
            Make("Theme" + i, planes, 0, 0, 0).SetActive(false);
        }
        GameObject menu = Make("Menu", null, 0, 0, 0, typeof(MenuMove));
        // Counts across all groups: 3 groups of 3 pages of 5 buttons make Level1 to Level45.
        int level = 0;
        for (int g = 1; g <= 3; g++)
        {
            GameObject pages = Make("Pages", Make("GroupLevel" + g, menu, 9 * g, 0, 0), 0, 0, 0);
            for (int p = 1; p <= 3; p++)
            {
                GameObject page = Make("Page" + p, pages, 3 * p, 0, 0);
                for (int k = 0; k < 5; k++)
                {
                    // Pre-increment, so the first button is Level1. Its world x is 9g + 3p + 0.5k,
                    // so Level7 (group 1, page 2, k 1) sits at 15.5.
                    GameObject button = Make("Level" + ++level, page, 0.5f * k, 0, 0, typeof(Button), typeof(Collider));
                    Make("Digit", Make("Number", button, 0, 0, 0, typeof(Number)), 0, 0, 0, typeof(SpriteRenderer));
                    Make("Lock", button, 0, 0, 0);
                    GameObject stars = Make("stars", button, 0, 0, 0);
                    for (int s = 1; s <= 3; s++)
                    {
                        Make("star" + s, stars, 0, 0, 0).SetActive(false);
                    }
                    stars.SetActive(false);
                }
            }
        }
        Buttons(-5, "Button_Next", "Button_Back", "Button_Sound", "Button_Admin");
        Make("vk", null, -5, 8, 0, typeof(ShareButton), typeof(Collider));
        Make("twitter", null, -4, 8, 0, typeof(ShareButton), typeof(Collider));
        Make("facebook", null, -3, 8, 0, typeof(ShareButton), typeof(Collider));
        Make("Music", null, 0, 20, 0, typeof(Music), typeof(AudioSource)).tag = "Music";
    }

    /// <summary>
    /// Buttons in a row at height 5, away from the board; those that flip get ButtonRotation.
    /// </summary>
    static void Buttons(float x, params string[] names)
    {
        foreach (string name in names)
        {
            // x++ places each next button a unit to the right: starting from -5, Button_Next,
            // Button_Back, Button_Sound and Button_Admin stand at -5, -4, -3 and -2.
            GameObject button = Make(name, null, x++, 5, 0, typeof(Button), typeof(Collider));
            if (name == "Button_Sound" || name == "Button_Pause" || name == "Button_Help")
            {
                button.AddComponent<ButtonRotation>();
            }
        }
    }

    static void Game()
    {
        // The analytics address comes from ANALYTICS_SERVER when it is set, else the local
        // listener's default.
        Make("Game Camera", null, 3.5f, 10, 3, typeof(AdMob)).GetComponent<AdMob>().AnalyticsServer =
            Environment.GetEnvironmentVariable("ANALYTICS_SERVER") ?? "http://127.0.0.1:8080";
        // Map is made before Train, but Generation's Awake, which looks Train up, runs only after
        // the builder returns.
        GameObject map = Make("Map", null, 0, 0, 0, typeof(Generation), typeof(Helper));
        Generation generation = map.GetComponent<Generation>();
        generation.objRailsUp = Prefab("RailsUp", "Rails", 0.5f, typeof(Rails), typeof(Collider));
        generation.objRailsLeft = Prefab("RailsLeft", "Rails", 0.5f, typeof(Rails), typeof(Collider));
        generation.objStar = Prefab("Star", "Untagged", 0.5f, typeof(MoveStar), typeof(AudioSource), typeof(Collider));
        Make("StarModel", generation.objStar, 0, 1, 0);
        generation.objFinish = Prefab("Finish", "Untagged", 0.5f, typeof(Collider));
        map.GetComponent<Helper>().objHelper = Prefab("HelpMarker", "Helper", 0);
        GameObject train = Make("Train", null, -1, 0, 0, typeof(Train), typeof(AudioSource), typeof(Collider));
        train.tag = "Train";
        // Disabled, so the frame loop gives it neither Start nor Update until something enables
        // it.
        train.GetComponent<Train>().enabled = false;
        train.GetComponent<Collider>().size = Vector3.one * 0.5f;
        Make("Smoke", train, 0, 1, 0, typeof(ParticleSystem));
        Make("Check", null, -3, 0, -3, typeof(Check), typeof(AudioSource), typeof(Collider)).GetComponent<Collider>().size = Vector3.one * 0.5f;
        Make("Pause", null, -3, 5, 2, typeof(MenuMove)).GetComponent<MenuMove>().StartMove = false;
        Make("Winner", null, 3, 5, 4, typeof(MenuMove)).GetComponent<MenuMove>().StartMove = false;
        Buttons(-5, "Button_Pause", "Button_Help", "Button_NextLvl", "Button_Restart", "Button_Menu", "Button_Sound");
        Make("pointing", null, 0, 100, 0, typeof(Training));
    }
}
