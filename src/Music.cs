/*
 * Keeps one music player alive across scene loads: Awake destroys any extra Music-tagged object,
 * and Start plays only when sound is on, turning sound on by default when never set.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    void Start()
    {
        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
        if (GameObject.FindGameObjectsWithTag("Music").Length == 1)
        {
            if (PlayerPrefs.GetInt("Sound") == 1)
            {
                GetComponent<AudioSource>().Play();
            }
        }
    }

    void Awake()
    {
        if (GameObject.FindGameObjectsWithTag("Music").Length == 1)
        {
            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

    }
}
