/*
 * Opens the configured url with the platform's default handler when the button is clicked.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Website Link Button")]
    public class WebsiteLinkButton : MonoBehaviour
    {
        public string url;

        void OnClick()
        {
            Application.OpenURL(url);
        }
    }
}
