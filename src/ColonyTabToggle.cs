/*
 * Sends its tab to the colony screen's selection when its toggle turns on. Turning off is ignored.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Colony Tab Toggle")]
    public class ColonyTabToggle : MonoBehaviour
    {
        public ColonyTab tab;

        public void OnChange()
        {
            if (UIToggle.current.value)
            {
                Game.GUI.ColonyScreen.SelectedTab = tab;
            }
        }
    }
}
