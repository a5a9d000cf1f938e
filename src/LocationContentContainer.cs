/*
 * Publishes this object as the current location content, and hides it on wake unless the
 * simulate-day screen is active.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Location Content Container")]
    public sealed class LocationContentContainer : MonoBehaviour
    {
        public static GameObject Current { get; private set; }

        private void Awake()
        {
            Current = gameObject;

            if (Game.GUI.ActiveScreen != AntGUI.AntScreen.SimulateDay)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
