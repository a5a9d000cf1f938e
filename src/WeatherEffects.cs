/*
 * Switches weather effect objects on or off to match the simulator's current sky type, through a
 * static entry point that acts on whichever instance is enabled. InitPanel moves the instance
 * under a UI panel and anchors the rainbow to it. The dark sky object registers itself through
 * CurrentDarkSkyObject.
 */
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Weather Effects")]
    public class WeatherEffects : MonoBehaviour
    {
        /// <summary>
        /// Set while an instance is enabled and cleared only by that same instance, so disabling an
        /// older instance does not clear a newer one.
        /// </summary>
        static WeatherEffects s_Instance;

        [SerializeField]
        private GameObject _darkCloudsEffect;

        [SerializeField]
        private GameObject _fluffyCloudsEffect;

        [SerializeField]
        private GameObject _rainbowEffect;

        [SerializeField]
        private GameObject _lightningEffect;

        [SerializeField]
        private GameObject _hailEffect;

        [SerializeField]
        private GameObject _rainEffect;

        [SerializeField]
        private GameObject _iceStormEffect;

        [SerializeField]
        private GameObject _snowEffect;

        public static GameObject CurrentDarkSkyObject { get; set; }

        public static void UpdateWeatherVisualization()
        {
            // With no enabled instance the update is skipped, so callers need no check.
            if (s_Instance == null)
            {
                return;
            }

            s_Instance.DoUpdateWeatherVisualization();
        }
        
        void OnEnable()
        {
            s_Instance = this;
        }

        void OnDisable()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }

        public void InitPanel(UIPanel panel)
        {
            Transform panelTransform = panel.transform;
            
            Transform transform = base.transform;
            // Local position, rotation and scale are saved and reapplied because assigning a
            // parent keeps the world transform and would otherwise change the local values.
            Vector3 localPosition = transform.localPosition;
            Quaternion localRotation = transform.localRotation;
            Vector3 localScale = transform.localScale;

            transform.parent = panelTransform;
            transform.localPosition = localPosition;
            transform.localRotation = localRotation;
            transform.localScale = localScale;

            UIWidget rainbowWidget = _rainbowEffect.GetComponent<UIWidget>();
            rainbowWidget.topAnchor.target = panelTransform;
            // The top edge sits at the panel top and the bottom 381 units below it, while left and
            // right follow the panel edges. The rainbow therefore spans the full width in a
            // 381-unit band.
            rainbowWidget.topAnchor.Set(1, 0);
            rainbowWidget.bottomAnchor.target = panelTransform;
            rainbowWidget.bottomAnchor.Set(1, -381);
            rainbowWidget.leftAnchor.target = panelTransform;
            rainbowWidget.leftAnchor.Set(0, 0);
            rainbowWidget.rightAnchor.target = panelTransform;
            rainbowWidget.rightAnchor.Set(1, 0);
        }

        private void DoUpdateWeatherVisualization()
        {
            WeatherSimulator weatherSim = Game.WeatherSimulator;

            SkyType skyType = weatherSim.SkyType;
            bool isSkyScatteredShowers = skyType == SkyType.ScatteredShowers;
            bool isSkyThunderstorm = skyType == SkyType.ScatteredThunderstorms ||
                                    skyType == SkyType.SevereThunderstorms;
            bool isSkyHailStorm = skyType == SkyType.HailStorm;
            // Rain covers Rain, ScatteredShowers and both kinds of thunderstorm, so a thunderstorm
            // shows rain and lightning together, and scattered showers show rain with a rainbow.
            bool isSkyRain = skyType == SkyType.Rain ||
                                    skyType == SkyType.ScatteredShowers ||
                                    isSkyThunderstorm;
            bool isSkyIceStorm = skyType == SkyType.IceStorm;
            bool isSkySnow = skyType == SkyType.Snow ||
                                    skyType == SkyType.ScatteredFlurries;
            bool isPartlyCloudySkies = skyType == SkyType.PartlyCloudySkies;
            bool isCloudySkies = skyType == SkyType.CloudySkies;
            // The registered dark sky shows for cloudy skies, rain, snow and severe thunderstorms,
            // while _darkCloudsEffect shows only for cloudy skies.
            bool showDarkClouds = isCloudySkies ||
                                    skyType == SkyType.Rain ||
                                    skyType == SkyType.Snow ||
                                    skyType == SkyType.SevereThunderstorms;

            // Sometimes the screen doesn't redraw, so if we disable/enable the
            // widget NGUI is forced to redraw.
            gameObject.SetActive(false);
            if (CurrentDarkSkyObject != null)
            {
                CurrentDarkSkyObject.SetActive(showDarkClouds);
            }
            
            // Each effect is set on or off explicitly, so effects left from the previous sky type
            // are cleared.
            _rainbowEffect.SetActive(isSkyScatteredShowers);
            _lightningEffect.SetActive(isSkyThunderstorm);
            _hailEffect.SetActive(isSkyHailStorm);
            _rainEffect.SetActive(isSkyRain);
            _iceStormEffect.SetActive(isSkyIceStorm);
            _snowEffect.SetActive(isSkySnow);

            _fluffyCloudsEffect.SetActive(isPartlyCloudySkies);
            _darkCloudsEffect.SetActive(isCloudySkies);
            gameObject.SetActive(true);
        }
    }
}
