// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Networking):
// time, input, saved preferences, resources, scene loading and web requests, with the members
// that the game's scripts call. Not the engine itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keyDown == key;
    }

    public static class Time
    {
        /// <summary>
        /// One frame at Application.targetFrameRate, 30 while it is unset.
        /// </summary>
        public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

        public static float timeSinceLevelLoad => Engine.levelTime;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// From min to max, max excluded.
        /// </summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    /// <summary>
    /// Ints by key; Save writes them to a file beside the program that the next start reads.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static readonly Dictionary<string, int> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();

        public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Resources
    {
        /// <summary>
        /// The PNG images of the Resources folder beside the program, in name order.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path), "*.png");
            return files.OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)(Object)new Sprite(f)).ToArray();
        }
    }

    public class AsyncOperation
    {
        internal Task task;

        public bool isDone => task.IsCompleted;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sceneIndex };
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text;
    }

    /// <summary>
    /// A real HTTP GET.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private string url;
        public bool isNetworkError;
        public bool isHttpError;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public AsyncOperation Send() => new AsyncOperation { task = Run() };

        private async Task Run()
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                isHttpError = !response.IsSuccessStatusCode;
                error = isHttpError ? "HTTP " + (int)response.StatusCode : null;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose()
        {
        }
    }
}
