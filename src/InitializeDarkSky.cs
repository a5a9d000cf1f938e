/*
 * Registers this object as the weather effects' dark sky on first enable, then removes this
 * component.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Initialize Dark Sky")]
    public sealed class InitializeDarkSky : MonoBehaviour
    {
        private void OnEnable()
        {
            WeatherEffects.CurrentDarkSkyObject = gameObject;
            Destroy(this);
        }
    }
}
