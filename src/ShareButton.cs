/*
 * Opens a share page in the browser when clicked, choosing the service by the object's name vk,
 * twitter or facebook and putting the app link and, per service, the title, description or image
 * into the query string. Any other name opens nothing.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour
{
    private string ApplicationLink = "https://play.google.com/store/apps/details?id=com.example.TrainTuTu";
    private string Description = "Help the train to pass on difficult tracks.";
    private string ImageUrl = "https://traintutu.example/image/icon.png";

    void OnMouseDown()
    {
        string AppText = "Train Way | Play Now!";

        if (this.name == "vk")
        {
            Application.OpenURL("http://m.vk.com/share.php?url=" + ApplicationLink + "&title=" + AppText + "&description=" + Description + "&image=" + ImageUrl);
        }

        if (this.name == "twitter")
        {
            Application.OpenURL("http://twitter.com/share?url=" + ApplicationLink + "&text=" + AppText);
        }

        if (this.name == "facebook")
        {

            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + ApplicationLink + "&picture=" + ImageUrl);
        }
    }
}
