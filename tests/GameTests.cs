using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one shared world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Holds no instance state; every helper is static and reaches the world through GameObject.Find.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Objects are destroyed before the scenes are registered and scene 1 is queued.
    /// PlayerPrefs.DeleteAll clears only the in-memory values; the file stays as it was.
    /// </summary>
    public GameTests()
    {
        foreach (GameObject obj in Engine.ActiveObjects)
        {
            UnityEngine.Object.Destroy(obj);
        }
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(1);
        Engine.Frames(3);
    }

    static GameObject Find(string name) => GameObject.Find(name);

    static void Click(string name) => Engine.Click(Find(name));

    static int Scene => SceneManager.GetActiveScene().buildIndex;

    static Train Train => Find("Train").GetComponent<Train>();

    static Check Probe => Find("Check").GetComponent<Check>();

    /// <summary>
    /// Indexed [row, column]. The hint test reads it as 8 rows of 10 columns, treats cells 1 and 2
    /// in columns 1 to 8 as the route, and draws cell (row, column) at position (column − 1, 0, row
    /// − 1).
    /// </summary>
    static int[,] Map => Find("Map").GetComponent<Generation>().MapArr;

    /// <summary>
    /// Opens a level's game scene, as a level button does.
    /// </summary>
    static void Open(int level)
    {
        // Set before the load is queued, the same value a level button leaves.
        PlayerPrefs.SetInt("SelectLevel", level);
        SceneManager.LoadScene(2);
        Engine.Frames(3);
    }

    static bool RunUntil(Func<bool> condition)
    {
        // Runs at most 3000 single frames. The result is a last call to condition, so a timeout
        // returns false to Assert.True instead of throwing.
        for (int i = 0; i < 3000 && !condition(); i++)
        {
            Engine.Frames(1);
        }
        return condition();
    }

    /// <summary>
    /// Taps a piece until it stands at the angle (a straight also at the opposite one).
    /// </summary>
    static void TurnTo(float x, float z, int angle)
    {
        GameObject piece = Scenes.PieceAt(x, z);
        int period = piece.name == "RailsUp" ? 2 : 4;
        // Works in whole quarter turns: the cast truncates and the division drops any remainder.
        // C# % keeps the sign of the dividend, so period is added before the second %. Example: a
        // corner at 270 with target 0 gives (−270)/90 = −3, −3 % 4 = −3, (−3 + 4) % 4 = 1 tap.
        int taps = ((angle - (int)piece.transform.eulerAngles.y) / 90 % period + period) % period;
        for (int i = 0; i < taps; i++)
        {
            Engine.Click(piece);
            Engine.Frames(12);
        }
    }

    /// <summary>
    /// Turns the route's pieces into place, walking it from the train as the probe does.
    /// </summary>
    static void TurnRoute()
    {
        int[,] map = Map;
        // x is stepped before it is used, so columns 1 to 8 are visited. The row is the train's z
        // plus one because board cells sit one row and one column ahead of world positions (TurnTo
        // gets x − 1, y − 1).
        int x = 0, y = (int)Find("Train").transform.position.z + 1, dx = 1, dy = 0;
        // During a vertical run dx is 0, so x stays put and only y moves. The walk ends when it
        // steps rightwards past column 8.
        while ((x += dx) < 9)
        {
            y += dy;
            // A straight stands at 0 on a vertical run and at 90 on a horizontal one.
            int angle = dx == 0 ? 0 : 90;
            // A 2 marks a turn. Arriving rightwards, the walk turns to +z when the next row exists
            // (y < 7) and holds 1 or 2, otherwise to −z, needing 270 or 180. Arriving vertically,
            // it turns back rightwards, needing 90 if dy was 1 and 0 if it was −1.
            if (map[y, x] == 2 && dx == 1)
            {
                dx = 0;
                dy = y < 7 && map[y + 1, x] is 1 or 2 ? 1 : -1;
                angle = dy == 1 ? 270 : 180;
            }
            else if (map[y, x] == 2)
            {
                angle = dy == 1 ? 90 : 0;
                dx = 1;
                dy = 0;
            }
            TurnTo(x - 1, y - 1, angle);
        }
    }

    static void Win()
    {
        TurnRoute();
        Assert.True(RunUntil(() => Train.Winner));
    }

    static string Digits(int level)
    {
        Transform number = Find("Level" + level).transform.GetChild(0);
        // Sorting the digit children by x reads them left to right, and their sprite names are
        // compared with the level number.
        return string.Concat(Enumerable.Range(0, number.childCount).Select(number.GetChild)
            .OrderBy(d => d.position.x).Select(d => d.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void MenuNumbersUnlocksWithStarsLocksTheRestAndShowsTheTheme()
    {
        // Set before scene 1 is reloaded. The assertions show that StarLevel0 and StarLevel15
        // belong to the buttons for levels 1 and 16.
        PlayerPrefs.SetInt("EndLevel", 16);
        PlayerPrefs.SetInt("StarLevel0", 3);
        PlayerPrefs.SetInt("StarLevel15", 1);
        PlayerPrefs.SetInt("SelectLevel", 16);
        SceneManager.LoadScene(1);
        Engine.Frames(3);
        for (int level = 1; level <= 45; level++)
        {
            Assert.Equal(level.ToString(), Digits(level));
        }
        Func<int, string, bool> active = (level, child) => Find("Level" + level).transform.Find(child).gameObject.activeSelf;
        Func<int, int, bool> star = (level, i) => Find("Level" + level).transform.Find("stars").GetChild(i).gameObject.activeSelf;
        Assert.True(!active(1, "Lock") && star(1, 0) && star(1, 1) && star(1, 2));
        // One star lights only the third star child.
        Assert.True(!active(16, "Lock") && !star(16, 0) && !star(16, 1) && star(16, 2));
        // With EndLevel 16, level 17 is open without stars, while level 18 is locked and its
        // collider disabled.
        Assert.True(!active(17, "Lock") && !active(17, "stars") && Find("Level17").GetComponent<Collider>().enabled);
        Assert.True(active(18, "Lock") && !Find("Level18").GetComponent<Collider>().enabled);
        Transform planes = Find("Planes").transform;
        Assert.True(!planes.GetChild(0).gameObject.activeSelf && planes.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void NextAndBackSlideTheMenu()
    {
        // Twenty frames let the menu settle. Each press moves it 3 units left or back, compared to
        // 3 decimals.
        Engine.Frames(20);
        float x = Find("Menu").transform.position.x;
        Click("Button_Next");
        Engine.Frames(20);
        Assert.Equal(x - 3, Find("Menu").transform.position.x, 3);
        Click("Button_Back");
        Engine.Frames(20);
        Assert.Equal(x, Find("Menu").transform.position.x, 3);
    }

    [Fact]
    public void LevelButtonOpensItsLevelUnlessLocked()
    {
        // The constructor cleared the preferences, so Level2 is locked and the scene stays 1.
        Click("Level2");
        Engine.Frames(2);
        Assert.Equal(1, Scene);
        Click("Level1");
        Engine.Frames(2);
        Assert.Equal(2, Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectLevel"));
    }

    [Fact]
    public void TurningTheRouteLetsTheProbeAndTrainReachTheFinish()
    {
        Open(7);
        Win();
        Assert.True(Probe.Disable);
        // A win on level 7 with no star removed saves EndLevel 7, 3 stars under index 6, and
        // leaves three StarsMove objects.
        Assert.Equal(7, PlayerPrefs.GetInt("EndLevel"));
        Assert.Equal(3, PlayerPrefs.GetInt("StarLevel6"));
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("StarsMove").Length);
    }

    [Fact]
    public void PointerShowsTheNextPieceOnLevelOneAndLeavesWhenAllAreInPlace()
    {
        Open(1);
        TurnTo(0, 0, 0);
        Engine.Frames(20);
        Vector3 pointer = Find("pointing").transform.position;
        // With the first piece of level 1 at 0, the pointer sits at x 0, height 0.3, and z between
        // −0.3 and 0. Once the whole route is set, it must be above height 99.
        Assert.True(pointer.x == 0 && pointer.y == 0.3f && pointer.z <= 0 && pointer.z >= -0.3f);
        TurnRoute();
        Assert.True(Find("pointing").transform.position.y > 99);
        // Rotation leftovers just above or below the whole degree keep the pieces in place; the
        // pause keeps the pieces from turning back.
        Click("Button_Pause");
        foreach (float leftover in new[] { 0.01f, -0.02f })
        {
            foreach (GameObject piece in GameObject.FindGameObjectsWithTag("Rails"))
            {
                // The second pass adds −0.02 to the first 0.01, leaving each piece 0.01 below the
                // whole degree.
                piece.transform.Rotate(Vector3.up * leftover);
            }
            Engine.Frames(60);
            Assert.True(Find("pointing").transform.position.y > 99);
        }
    }

    [Fact]
    public void ProbeTurnsOrStopsAtEachPieceAngleAndEntry()
    {
        // Pieces that lead the probe, which always sets off rightwards, into (x, z) moving each way.
        var entries = new[]
        {
            (Vector3.right, 0, 0, new (float, float, int)[0]),
            (Vector3.forward, 0, 1, new[] { (0f, 0f, 270) }),
            (Vector3.back, 0, -1, new[] { (0f, 0f, 180) }),
            (Vector3.left, -1, 1, new[] { (0f, 0f, 270), (0f, 1f, 180) }),
        };
        // Scene 0 gets an empty setup, so each case holds only the train, the probe and the pieces
        // built here.
        Engine.RegisterScene(0, () => { });
        foreach ((Vector3 entry, int x, int z, (float, float, int)[] lead) in entries)
        {
            foreach (string name in new[] { "RailsUp", "RailsLeft" })
            {
                for (int angle = 0; angle < 360; angle += 90)
                {
                    SceneManager.LoadScene(0);
                    Engine.Frames(1);
                    Scenes.Make("Train", null, -1, 0, 0);
                    // The probe starts at (−3, 0, −3), clear of the pieces, with a half-unit
                    // collider.
                    Scenes.Make("Check", null, -3, 0, -3, typeof(AudioSource), typeof(Collider), typeof(Check)).GetComponent<Collider>().size = Vector3.one * 0.5f;
                    foreach ((float lx, float lz, int la) in lead.Append((x, z, angle)))
                    {
                        // Lead pieces are always corners. Only the piece at (x, z) takes the
                        // tested name and angle.
                        GameObject piece = Scenes.Make(lx == x && lz == z ? name : "RailsLeft", null, lx, 0, lz, typeof(Collider));
                        piece.transform.rotation = Quaternion.Euler(0, la, 0);
                        piece.GetComponent<Collider>().size = Vector3.one * 0.5f;
                    }
                    Engine.Frames(1);
                    Probe.StartMove();
                    Engine.Frames(40);
                    Vector3 at = Find("Check").transform.position;
                    // The step over this one frame must equal the exit exactly: one unit along it,
                    // or no move at all with the probe standing at (x, 0, z).
                    Engine.Frames(1);
                    // A piece joins two sides: a straight its front and back, a corner its front and right.
                    Quaternion turn = Quaternion.Euler(0, angle, 0);
                    Vector3 side = turn * Vector3.forward, other = turn * (name == "RailsUp" ? Vector3.back : Vector3.right);
                    // Example: a corner at 270 maps forward to left and right to forward. Entered
                    // moving right, the probe comes from the left side, so it leaves forward; at 0
                    // neither side faces it, so it stops.
                    Vector3 exit = entry * -1 == side ? other : entry * -1 == other ? side : Vector3.zero;
                    Assert.True(Find("Check").transform.position - at == exit && (exit != Vector3.zero || at == new Vector3(x, 0, z)), $"{name} at {angle} entered {entry.x},{entry.z}");
                }
            }
        }
    }

    /// <summary>
    /// Pauses, checks that the value holds for 20 frames, and resumes.
    /// </summary>
    static void PauseHolds(Func<object> value)
    {
        Click("Button_Pause");
        object paused = value();
        Engine.Frames(20);
        Assert.Equal(paused, value());
        Click("Button_Pause");
    }

    [Fact]
    public void PauseStopsProbePiecesAndTrainAndResumeStartsThem()
    {
        Open(2);
        GameObject piece = GameObject.FindGameObjectsWithTag("Rails")[0];
        // Three frames into a tap the piece is mid-turn. A held angle shows the pause stops the
        // turn, and a changed angle after resuming shows the turn goes on.
        Engine.Click(piece);
        Engine.Frames(3);
        float angle = piece.transform.eulerAngles.y;
        PauseHolds(() => piece.transform.eulerAngles.y);
        Engine.Frames(20);
        Assert.NotEqual(angle, piece.transform.eulerAngles.y);
        TurnRoute();
        Engine.Frames(32);
        // The three PauseHolds calls each fall at a different stage: the probe's walk, then the
        // train's run after Probe.Disable.
        PauseHolds(() => Find("Check").transform.position);
        Assert.True(RunUntil(() => Probe.Disable));
        Engine.Frames(20);
        PauseHolds(() => Find("Train").transform.position);
        Assert.True(RunUntil(() => Train.Winner));
    }

    [Fact]
    public void PauseIsRefusedWhileItsMenuMovesOrAfterTheWin()
    {
        Open(2);
        Click("Button_Pause");
        // The second click comes while the pause menu is still moving, so it is refused and
        // PressButton stays true. The click after 20 frames resumes.
        Click("Button_Pause");
        Assert.True(Find("Button_Pause").GetComponent<Button>().PressButton);
        Engine.Frames(20);
        Click("Button_Pause");
        Win();
        Click("Button_Pause");
        // After the win, a pause click leaves PressButton false.
        Assert.False(Find("Button_Pause").GetComponent<Button>().PressButton);
    }

    [Fact]
    public void SoundOffAndOnIsSavedAndStopsAndPlaysMusicAndTrain()
    {
        // Taken from the menu before Open, so the assertions show the same source still serves the
        // game scene.
        AudioSource music = Find("Music").GetComponent<AudioSource>();
        Open(2);
        TurnRoute();
        Assert.True(RunUntil(() => Train.enabled));
        Engine.Frames(2);
        AudioSource train = Find("Train").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && train.isPlaying);
        Click("Button_Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.False(music.isPlaying || train.isPlaying);
        // After the restart only the music is checked again.
        Click("Button_Restart");
        Engine.Frames(3);
        Click("Button_Sound");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void NextLevelRestartAndMenuOpenTheirScenes()
    {
        Open(44);
        GameObject map = Find("Map");
        // Copied before the restart, which must bring a new Map object with the same cells.
        int[] board = Map.Cast<int>().ToArray();
        Click("Button_Restart");
        Engine.Frames(3);
        Assert.NotSame(map, Find("Map"));
        Assert.Equal(board, Map.Cast<int>());
        Click("Button_NextLvl");
        Engine.Frames(3);
        Assert.Equal(2, Scene);
        Assert.Equal(45, PlayerPrefs.GetInt("SelectLevel"));
        // From level 45, NextLvl goes back to scene 1.
        Click("Button_NextLvl");
        Engine.Frames(3);
        Assert.Equal(1, Scene);
        Open(3);
        Click("Button_Menu");
        Engine.Frames(3);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void HintMarksTheRouteAndAfterAWinAddsOneStar()
    {
        Open(5);
        Click("Button_Restart");
        Engine.Frames(3);
        Click("Button_Help");
        int[,] map = Map;
        // Row-major order over the route cells. Example: i = 23 is row 2, column 3, expected at
        // (2, 0, 1). The Helper objects must come back in this order.
        Vector3[] route = Enumerable.Range(0, 80).Where(i => i % 10 > 0 && i % 10 < 9 && map[i / 10, i % 10] > 0 && map[i / 10, i % 10] < 3)
            .Select(i => new Vector3(i % 10 - 1, 0, i / 10 - 1)).ToArray();
        Assert.Equal(route, GameObject.FindGameObjectsWithTag("Helper").Select(m => m.transform.position));

        Click("Button_Restart");
        Engine.Frames(3);
        foreach (GameObject star in GameObject.FindGameObjectsWithTag("Stars").Take(2))
        {
            // With two Stars raised 10 units, the win records 1 star under index 4. Help after the
            // win raises the record to 2 and leaves one Stars object.
            star.transform.position += Vector3.up * 10;
        }
        Win();
        Assert.Equal(1, PlayerPrefs.GetInt("StarLevel4"));
        Click("Button_Help");
        Engine.Frames(30);
        Assert.Equal(2, PlayerPrefs.GetInt("StarLevel4"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Stars"));
    }

    [Fact]
    public void StarRecordAndEndLevelOnlyGrow()
    {
        // EndLevel starts above 2, and a win with one star raised follows a 3-star win. The
        // assertions require that neither record drops.
        PlayerPrefs.SetInt("EndLevel", 10);
        Open(2);
        Win();
        Click("Button_Restart");
        Engine.Frames(3);
        GameObject.FindGameObjectsWithTag("Stars")[0].transform.position += Vector3.up * 10;
        Win();
        Assert.Equal(3, PlayerPrefs.GetInt("StarLevel1"));
        Assert.Equal(10, PlayerPrefs.GetInt("EndLevel"));
    }

    [Fact]
    public async Task StatisticsReachTheServerWithTheirHash()
    {
        // Port 0 makes the system pick a free port. The TcpListener is stopped so that
        // HttpListener can bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        using HttpListener server = new HttpListener();
        server.Prefixes.Add(address);
        server.Start();
        Task<HttpListenerContext> request = server.GetContextAsync();
        // The variable gets the address without the trailing slash that the listener prefix needs.
        Environment.SetEnvironmentVariable("ANALYTICS_SERVER", address.TrimEnd('/'));
        Open(3);
        Win();
        // WaitAsync throws a TimeoutException if no request arrives within 10 seconds.
        HttpListenerContext context = await request.WaitAsync(TimeSpan.FromSeconds(10));
        var query = context.Request.QueryString;
        // The expected hash is the lowercase hex SHA-256 of the UTF-8 text made of "33", the sent
        // time and the key.
        string hash = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes("33" + query["time"] + "YOUR_ANALYTICS_KEY")));
        Assert.Equal(("3", "3", "32", hash), (query["level"], query["star"], query["version"], query["hash"]));
        Assert.True(float.Parse(query["time"]) > 1);
        context.Response.Close();
    }

    [Fact]
    public void ShareAdminEscapeAndOneMusicAcrossScenes()
    {
        // Application.OpenURL only writes "OpenURL: " and the link to the console, so the output
        // is captured. Standard output is restored with AutoFlush before the asserts.
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Click("vk");
        Click("twitter");
        Click("facebook");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("OpenURL: http://m.vk.com/share.php?url=", output.ToString());
        Assert.Contains("OpenURL: http://twitter.com/share?url=", output.ToString());
        Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?u=", output.ToString());

        PlayerPrefs.SetInt("EndLevel", 5);
        Click("Button_Admin");
        // Button_Admin must clear the saved keys.
        Assert.False(PlayerPrefs.HasKey("EndLevel"));

        GameObject music = Find("Music");
        Open(2);
        Click("Button_Menu");
        Engine.Frames(3);
        // After going back to the menu there must be one Music object, the one from the first
        // menu, still playing.
        Assert.Equal(new[] { music }, GameObject.FindGameObjectsWithTag("Music"));
        Assert.True(music.GetComponent<AudioSource>().isPlaying);

        // Input.GetKeyDown compares against the pressed key, and Application.Quit sets
        // QuitRequested, which must be true one frame later.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frames(1);
        Assert.True(Engine.QuitRequested);
    }
}
