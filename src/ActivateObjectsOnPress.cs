using UnityEngine;

namespace AntWar {
    /// <summary>
    /// Toggles the activation state of a collection of GameObjects when the button is pressed.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Activate Objects (On Press)")]
    public class ActivateObjectsOnPress : MonoBehaviour {
        /// <summary>
        /// The GameObjects to activate on press.
        /// </summary>
        [SerializeField]
        private GameObject[] _activate;

        /// <summary>
        /// The GameObjects to deactivate on press.
        /// </summary>
        [SerializeField]
        private GameObject[] _deactivate;

        /// <summary>
        /// NGUI calls OnPress with a bool on both press and release. This parameterless version
        /// therefore runs on each, and activation happens before deactivation, so an object in both
        /// lists ends up inactive.
        /// </summary>
        private void OnPress() {
            // Activate selected GameObjects
            foreach (GameObject activateObject in _activate) {
                activateObject.SetActive(true);
            }

            // Deactivate selected GameObjects
            foreach (GameObject deactivateObject in _deactivate) {
                deactivateObject.SetActive(false);
            }
        }
    }
}
