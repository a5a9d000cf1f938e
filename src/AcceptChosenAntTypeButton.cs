using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Main Menu/Accept Chosen Ant Type Button")]
    public class AcceptChosenAntTypeButton : MonoBehaviour
    {
        /// <summary>
        /// Starts a new game with the selected type and records the choice for analytics, on press
        /// down only.
        /// </summary>
        private void OnPress(bool isPressed)
        {
            if (!isPressed)
            {
                return;
            }
            Game.StartNew(ChooseAntTypeSelector.Instance.ChosenAntType);
            GA.API.Design.NewEvent("Player:AntType:" + ChooseAntTypeSelector.Instance.ChosenAntType);
        }
    }
}
