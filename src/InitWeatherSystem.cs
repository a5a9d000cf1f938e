/*
 * On wake, creates the weather effects prefab and moves it under this object's UIPanel, which must
 * be present.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Init Weather Effects")]
    public sealed class InitWeatherSystem : MonoBehaviour
    {
        public WeatherEffects weatherEffectsPrefab;
        
        private void Awake()
        {
            WeatherEffects weatherEffects = Object.Instantiate(weatherEffectsPrefab) as WeatherEffects;
            weatherEffects.InitPanel(GetComponent<UIPanel>());
        }
    }
}
