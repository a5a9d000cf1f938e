/*
 * Quits the application when the button receives a press message.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Quit Application Button")]
    public class QuitApplicationButton : MonoBehaviour
    {
        private void OnPress()
        {
            Application.Quit();
        }
    }
}
