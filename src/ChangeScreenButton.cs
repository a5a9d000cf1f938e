/*
 * Switches the GUI to the screen chosen in the inspector when pressed. The default is the colony
 * screen.
 */
using static AntWar.AntGUI;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Change Screen Button")]
    public class ChangeScreenButton : MonoBehaviour
    {
        public AntScreen screen = AntScreen.Colony;

        private void OnPress()
        {
            Game.GUI.ActiveScreen = screen;
        }
    }
}
