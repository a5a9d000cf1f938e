/*
 * On press, switches the GUI to the day simulation screen, starts the event simulator's day and
 * records an analytics event.
 */
using static AntWar.AntGUI;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Start Day Button")]
    public class StartDayButton : MonoBehaviour
    {
        private void OnPress()
        {
            Game.GUI.ActiveScreen = AntScreen.SimulateDay;
            Game.EventSimulator.BeginDay();

            GA.API.Design.NewEvent("Game:StartNewDay");
        }
    }
}
