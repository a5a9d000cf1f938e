/*
 * Unless events are still being simulated, a press opens the Jobs tab of the colony screen and
 * advances the simulator to the next day.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Return to Colony Button")]
    public class ReturnToColonyButton : MonoBehaviour
    {
        private void OnPress()
        {
            if (Game.EventSimulator.IsSimulatingEvents)
            {
                return;
            }

            Game.GUI.ActiveScreen = AntGUI.AntScreen.Colony;
            Game.GUI.ColonyScreen.SelectedTab = ColonyTab.Jobs;
            Game.EventSimulator.StepToNextDay();
        }
    }
}
