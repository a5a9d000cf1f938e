/*
 * Victory screen that plays the cheer sound each time it is enabled; its OK button returns to the
 * main menu.
 */
namespace AntWar
{
    using UnityEngine;

    [AddComponentMenu("AntWar/UI/Screen/You Win/Controller")]
    public class YouWinScreen : MonoBehaviour
    {
        public AudioClip cheerSound;

        void OnEnable()
        {
            AnarchyAudioUtility.PlaySound(this.cheerSound);
        }

        public void OnButtonOk()
        {
            Game.AbortToMainMenu();
        }
    }
}
