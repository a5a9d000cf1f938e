using System;
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Draws each day's actual temperature and sky, then a forecast from the same random draws
    /// blurred by an accuracy.
    /// </summary>
    [AddComponentMenu("AntWar/System/Weather Simulator")]
    public class WeatherSimulator : MonoBehaviour
    {
        [SerializeField]
        private string[] _iconSpriteNames;
        /// <summary>
        /// The checks in SampleSkyType assume ice &lt; snow &lt; thunder &lt; hail, in the weather
        /// table's temperature units.
        /// </summary>
        public float snowStormTemperature = 32f;
        public float thunderStormTemperature = 86f;
        public float iceStormTemperature = 10f;
        public float hailStormTemperature = 98f;

        public float Temperature { get; private set; }
        public float PredictedTemperature { get; private set; }

        public SkyType SkyType { get; private set; }
        public SkyType PredictedSkyType { get; private set; }

        public SkyRecord Sky
        {
            get { return Game.Model.Skies.Lookup(SkyType); }
        }

        public SkyRecord PredictedSky
        {
            get { return Game.Model.Skies.Lookup(PredictedSkyType); }
        }

        public string LookupIcon(SkyType type)
        {
            // Out-of-range sky types fall back to the first or last icon; an empty array throws.
            var index = Mathf.Clamp((int) type, 0, this._iconSpriteNames.Length - 1);
            return this._iconSpriteNames[index];
        }

        /// <summary>
        /// Accuracy grows linearly with level and never reaches maximumValue. With 5 levels and
        /// 0.75 to 0.95, the step is 0.04: level 1 gives 0.75 and level 5 gives 0.91.
        /// </summary>
        float CalculateAccuracyHelper(int levelNumber, float minimumValue, float maximumValue)
        {
            var count = Game.Model.Levels.Count;
            var index = Mathf.Clamp(levelNumber, 1, count) - 1;
            var size = (maximumValue - minimumValue) / count;

            return minimumValue + (index * size);
        }

        float CalculateTemperatureAccuracy()
        {
            var player = Player.Current;

            // If the player has a weather station, then all predictions should be 100% accurate.
            if (player.HasUpgrade("weather_station"))
                return 1f;

            // Else, base accuracy based on the currently loaded level of the world...
            var levelNumber = player.Level.LevelNumber;

            return CalculateAccuracyHelper(levelNumber, 0.75f, 0.95f);
        }

        /// <summary>
        /// No upgrade makes the sky forecast exact, unlike temperature and rain.
        /// </summary>
        float CalculateSkyAccuracy()
        {
            var player = Player.Current;
            var levelNumber = player.Level.LevelNumber;

            // Sky/weather accuracy is always subject to level based accuracy...
            return CalculateAccuracyHelper(levelNumber, 0.75f, 0.95f);
        }

        float CalculateRainAccuracy()
        {
            var player = Player.Current;

            // If the player has a news room, then all predictions should be 100% accurate.
            if (player.HasUpgrade("news_room"))
                return 1f;

            // Else, base accuracy based on the currently loaded level of the world...
            var levelNumber = player.Level.LevelNumber;

            return CalculateAccuracyHelper(levelNumber, 0.75f, 0.95f);
        }

        float SampleTemperature(DateTime date)
        {
            // 1. Lookup all the weight configuration for the target month...
            var model = Game.Model;
            var weights = model.Weather.Lookup(date.Month);

            // 2. Determine the normalized (non-extreme) randomized temperature...
            var temperature = UnityEngine.Random.Range(weights.MinTemp, weights.MaxTemp);

            // 3. Randomize an extreme high or low based upon the extreme chances found in the weight configuration...
            var tryHighExtreme = AnarchyRandomUtility.RandomBool();

            if (tryHighExtreme)
            {
                if (UnityEngine.Random.value < weights.ExtremeHighChance)
                    temperature += weights.ExtremeHighTemp;
            }
            else
            {
                if (UnityEngine.Random.value < weights.ExtremeLowChance)
                    temperature -= weights.ExtremeLowTemp;
            }

            // 4. Return temperature...
            return temperature;
        }

        SkyType SampleSkyType(DateTime date, float randomizeSky, float randomizeRain, float temperature)
        {
            // 1. Lookup all the weight configuration for the target month...
            var model = Game.Model;
            var weights = model.Weather.Lookup(date.Month);

            // 2. Randomize sky if not overridden...
            if (randomizeSky == 0f) randomizeSky = UnityEngine.Random.value;
            if (randomizeRain == 0f) randomizeRain = UnityEngine.Random.value;

            // 3. Randomize the sky based upon skyie weights...
            if (randomizeSky <= weights.ClearSkyChance)
            {
                return SkyType.ClearSkies;
            }

            if (randomizeSky <= (weights.ClearSkyChance + weights.PartlyCloudyChance))
            {
                // Partly cloudy skies may still bring scattered precipitation, and temperature
                // is considered when picking its kind.
                if (randomizeRain > weights.PrecipitationChance)
                    return SkyType.PartlyCloudySkies;

                if (temperature < this.snowStormTemperature)
                    return SkyType.ScatteredFlurries;

                if (temperature > this.thunderStormTemperature)
                    return SkyType.ScatteredThunderstorms;

                return SkyType.ScatteredShowers;
            }

            // 4. Randomize rain based upon the chance of rain found in the weight configuration...
            if (randomizeRain <= weights.PrecipitationChance)
            {
                // Only cold enough temperatures will produce an ice storm.
                if (temperature < this.iceStormTemperature)
                    return SkyType.IceStorm;

                // Only cold enough temperatures will produce a snow storm.
                if (temperature < this.snowStormTemperature)
                    return SkyType.Snow;

                // Only hot enough temperatures will produce a hail storm.
                if (temperature > this.hailStormTemperature)
                    return SkyType.HailStorm;
                
                // Only hot enough temperatures will produce a thunder storm.
                if (temperature > this.thunderStormTemperature)
                    return SkyType.SevereThunderstorms;

                return SkyType.Rain;
            }

            return SkyType.CloudySkies;
        }

        // Sample Weather to Generate Effective Temperature & Sky Record ID
        public void SampleWeather(DateTime date)
        {
            // Actual values come first; the forecast reuses the same sky and rain draws, changed
            // only by ApproximateValue and the predicted temperature.
            Temperature = SampleTemperature(date);

            var accuracy = CalculateTemperatureAccuracy();
            PredictedTemperature = AnarchyRandomUtility.ApproximateValue(Temperature, accuracy);

            var randomizeSky = UnityEngine.Random.value;
            var randomizeRain = UnityEngine.Random.value;

            SkyType = SampleSkyType(date, randomizeSky, randomizeRain, Temperature);

            // Must run after the actual SkyType is sampled, because it overwrites the draws it
            // used.
            randomizeSky = AnarchyRandomUtility.ApproximateValue(randomizeSky, CalculateSkyAccuracy());
            randomizeRain = AnarchyRandomUtility.ApproximateValue(randomizeRain, CalculateRainAccuracy());

            PredictedSkyType = SampleSkyType(date, randomizeSky, randomizeRain, PredictedTemperature);
        }
    }
}
