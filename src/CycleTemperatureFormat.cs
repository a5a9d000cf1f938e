/*
 * Switches the global temperature format between Celsius and Fahrenheit on press down, and changes
 * the sprite to show which format the next press gives.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Cycle Temperature Format")]
    public class CycleTemperatureFormat : MonoBehaviour
    {
        [SerializeField]
        private string _spriteNameCycleToC = "cycle_temp_to_c";

        [SerializeField]
        private string _spriteNameCycleToF = "cycle_temp_to_f";

        private void OnEnable()
        {
            UpdateVisualState();
        }

        private void OnPress(bool pressed)
        {
            if (pressed)
            {
                Game.TemperatureFormat = Game.TemperatureFormat == TemperatureFormat.Celsius ?
                    TemperatureFormat.Fahrenheit :
                    TemperatureFormat.Celsius;
                UpdateVisualState();
            }
        }

        private void UpdateVisualState()
        {
            UISprite sprite = GetComponent<UISprite>();
            // While Celsius is active the sprite offers the switch to Fahrenheit, and the other
            // way round. OnEnable runs this again so the sprite matches the current format.
            sprite.spriteName = Game.TemperatureFormat == TemperatureFormat.Celsius ? _spriteNameCycleToF : _spriteNameCycleToC;
        }
    }
}
