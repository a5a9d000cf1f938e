using UnityEngine;

namespace AntWar {
        /// <summary>Aborts the current game by returning to the main menu.</summary>
    [AddComponentMenu("AntWar/UI/Abort Current Game Button")]
    public class AbortCurrentGameButton : MonoBehaviour {
        private void OnPress(bool isPressed) {
            // NGUI sends OnPress on both press and release; this acts on press down only.
            if (isPressed) {
                Game.AbortToMainMenu();
            }
        }
    }
}
