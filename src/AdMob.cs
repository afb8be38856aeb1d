/*
 * Handles the game's ads and level analytics. Start hides the hint button, loads a child-directed
 * interstitial and rewarded video, and subscribes to the video's close and reward events. Update
 * then shows the hint button only while a video is ready. Closing the video calls TakeReward,
 * which acts only if the reward event set the flag first. SendAnalyticsData signs the level result
 * with a SHA-256 hash and sends it as a GET request in a coroutine.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class AdMob : MonoBehaviour
{
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;
    GameObject helper;
    /// <summary>
    /// Set only by the reward event and cleared in TakeReward, so one video grants at most one
    /// reward.
    /// </summary>
    bool reward;
    // Адрес сервера статистики
    public string AnalyticsServer = "http://203.0.113.10";

    void Start()
    {
        helper = GameObject.Find("Button_Help");
        // The reference is kept even while the button is inactive, and Update toggles it from
        // here.
        helper.SetActive(false);
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID";
        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();
        interstitial.LoadAd(request);
        //инициализация видео
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RequestRewardedVideo();
    }

    /// <summary>
    /// The video ad outlives the scene, so this object's handlers leave with it.
    /// </summary>
    void OnDestroy()
    {
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
    }

    void Update()
    {
        // The Unity null check also catches a destroyed button, such as the hint button Button
        // removes on level 1.
        if (!helper)
            return;

        if (rewardBasedVideo.IsLoaded())
        {
            helper.SetActive(true);
        }
        else
        {
            helper.SetActive(false);
        }
    }

    /// <summary>
    /// Создает запрос к видюхе
    /// </summary>
    private void RequestRewardedVideo()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Закрыта видеорекламу
    /// </summary>
    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Runs on every close, including a close before the reward was earned, so TakeReward has
        // to check the flag itself.
        TakeReward();
    }

    /// <summary>
    /// Доступа награда
    /// </summary>
    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        reward = true;
    }

    /// <summary>
    /// Обработка нажатия подсказки
    /// </summary>
    void TakeReward()
    {
        // A winning train gets an extra star; otherwise the map's Helper gives a hint.
        if (reward)
        {
            // Если побед то звезду
            if (GameObject.Find("Train").GetComponent<Train>().Winner)
            {
                GameObject.Find("Check").GetComponent<Check>().AddMoreStar();
            }
            else // Если не побед то подсказку
            {
                GameObject.Find("Map").GetComponent<Helper>().Help();
            }
        }
        // Cleared even when no reward was due, so the next video starts from false.
        reward = false;
    }

    /// <summary>
    /// показать подсказку
    /// </summary>
    public void HelpAd()
    {
        // Does nothing if the video has not finished loading; the hint comes later from
        // TakeReward, not from this call.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// показ рекламы
    /// </summary>
    public void AdShow()
    {
        // Range(0, 100) with ints returns 0 to 99, so 33 of the 100 values pass, about a
        // one-in-three chance of an interstitial.
        if (UnityEngine.Random.Range(0, 100) < 33)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }
    }

    /// <summary>
    /// отправка аналитики
    /// </summary>
    public void SendAnalyticsData(int level, float time, float star)
    {
        // Ключ
        string key = "YOUR_ANALYTICS_KEY";
        // Хеш
        string hash = Sha256(level.ToString() + star.ToString() + time.ToString() + key);
        // URL
        string url = AnalyticsServer + "/traintutu/analytics/levels.html" + "?time=" + time.ToString() + "&star=" + star.ToString()
            + "&level=" + level.ToString() + "&version=32&hash=" + hash;
        // The hash covers level, star, time and the key in that order, which differs from the
        // query parameter order. A receiver must rebuild it the same way.
        StartCoroutine(Request(url));
    }

    /// <summary>
    /// https://qastack.ru/programming/14044972/sha-256-code-in-c-sharp
    /// </summary>
    private string Sha256(string text)
    {
        // Получить строку в массив байт
        byte[] bytes = Encoding.Default.GetBytes(text);
        // Вычислить Hash
        byte[] hashCode = new SHA256Managed().ComputeHash(bytes);
        // склеивания массива байт в строку
        return BitConverter.ToString(hashCode).Replace("-", string.Empty).ToLower();
    }

    /// <summary>
    /// Отправка запроса
    /// </summary>
    IEnumerator Request(string URL)
    {
        // The using block disposes the request once the coroutine finishes or stops.
        using (UnityWebRequest www = UnityWebRequest.Get(URL))
        {
            // The coroutine waits here until the request completes, then logs either the error or
            // the response body.
            yield return www.Send();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
            }
        }
    }
}
