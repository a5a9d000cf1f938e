/*
 * Fills the colony outlook panel with tips, the date and the predicted weather. Update redraws the
 * tips and date only when the day number changes. It redraws the weather on a new day or when the
 * temperature unit setting changes, tracking both in cached fields. NextTip builds its text in one
 * shared StringBuilder from the player's nest, food and population figures.
 */
using System;
using System.Text;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Outlook Panel Updater")]
    public sealed class OutlookPanelUpdater : MonoBehaviour
    {
        public UILabel labelTips;

        public UILabel labelDate;

        public UILabel labelWeather;

        /// <summary>
        /// The builder is static, so all instances share it. NextTip clears it on every call.
        /// </summary>
        private static StringBuilder s_TipBuilder = new StringBuilder();

        private TemperatureFormat _temperatureFormat;

        /// <summary>
        /// Starting at -1 makes the first Update treat the day as new, so the tips, date and
        /// weather are all filled.
        /// </summary>
        private int _dayNumber = -1;

        private void Start()
        {
            Update();
        }

        private void Update()
        {
            Player player = Player.Current;
            // Update does nothing until both the player and the game exist, and later frames
            // retry.
            if (player == null || Game.Current == null)
            {
                return;
            }

            WeatherSimulator weatherSimulator = Game.WeatherSimulator;

            int temp;
            string predictedSkyType;

            bool updateWeather = Game.TemperatureFormat != _temperatureFormat;

            if (Game.Current.DayNumber != _dayNumber)
            {
                _dayNumber = Game.Current.DayNumber;
                updateWeather = true;

                labelTips.text = NextTip(player);
                
                DateTime date = Game.Current.Date;
                string monthName = System.Globalization.DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(date.Month);
                labelDate.text = string.Format(Localization.Localize("Colony.Outlook.Date"), Game.Current.DayNumber, monthName, date.Day);
            }

            if (updateWeather)
            {
                _temperatureFormat = Game.TemperatureFormat;
                // The prediction is rounded first and treated as Fahrenheit. Celsius is converted
                // from that rounded figure and rounded again: for example, 71.6 becomes 72 F, then
                // 22 C.
                temp = Mathf.RoundToInt(weatherSimulator.PredictedTemperature);
                predictedSkyType = Localization.LocalizeNthInArray("Sky.Name", (int) weatherSimulator.PredictedSkyType);

                // A format other than these two leaves the weather label unchanged.
                switch (Game.TemperatureFormat)
                {
                    case TemperatureFormat.Fahrenheit:
                        labelWeather.text = string.Format(Localization.Localize("Colony.Outlook.Weather.F"), temp, predictedSkyType);
                        break;
                    case TemperatureFormat.Celsius:
                        temp = Mathf.RoundToInt(AnarchyMathUtility.FahrenheitToCelsius(temp));
                        labelWeather.text = string.Format(Localization.Localize("Colony.Outlook.Weather.C"), temp, predictedSkyType);
                        break;
                }
            }
        }

        private static void AppendTip(string text)
        {
            // Tips are separated by a blank line, and the first tip gets no leading separator.
            if (s_TipBuilder.Length != 0)
            {
                s_TipBuilder.Append("\n\n");
            }
            s_TipBuilder.Append(text);
        }

        private string NextTip(Player player)
        {
            s_TipBuilder.Length = 0;

            ResourceMetrics summary = player.Resources;

            // The nest space per ant picks at most one nest tip. For example, NestSize 120 with
            // Population 100 gives 1.2, which is below 1.25, so the increase-size tip appears.
            // Ratios from 1.25 to 1.6 add no nest tip.
            if ((float) summary.NestSize / summary.Population < 1f)
            {
                AppendTip(Localization.LocalizeRandom("Tip.NestTooSmall"));
            }
            else if ((float)summary.NestSize / summary.Population < 1.25f)
            {
                AppendTip(Localization.LocalizeRandom("Tip.IncreaseNestSize"));
            }
            else if ((float)summary.NestSize / summary.Population > 1.6f)
            {
                AppendTip(Localization.LocalizeRandom("Tip.GoodNest"));
            }


            // Food below one day's need, the per-tick requirement times events per day, gives the
            // hungry tip. Otherwise, food under half the nest size gives the food warning, and
            // food above 90 percent of it gives the nest warning.
            if (summary.Food < (player.RequiredFoodPerTick * Game.EventSimulator.EventsPerDay))
            {
                AppendTip(Localization.LocalizeRandom("Tip.HungryAnts"));
            }
            else if (summary.Food < (summary.NestSize / 2))
            {
                AppendTip(Localization.LocalizeRandom("Tip.FoodWarning"));
            }
            else if (summary.Food > (int) (summary.NestSize * 0.9f))
            {
                AppendTip(Localization.LocalizeRandom("Tip.NestWarning"));
            }

            // This check is independent of those above, so it can add a second or third tip.
            if (summary.Population > (int)(player.Level.MaximumPopulation * 0.9f))
            {
                AppendTip(Localization.LocalizeRandom("Tip.AlmostNextLevel"));
            }

            // The fallback tip is used only when nothing else was added, and it is chosen by
            // population.
            if (s_TipBuilder.Length == 0)
            {
                if (summary.Population > 500)
                {
                    AppendTip(Localization.LocalizeRandom("Tip.Store"));
                }
                else
                {
                    AppendTip(Localization.LocalizeRandom("Tip.Excellent"));
                }
            }

            return s_TipBuilder.ToString();
        }
    }
}
