/*
 * Keeps the play screen's date, weather icon and weather text matched to the current game day and
 * temperature format. Labels are rewritten only when the day number or the format differs from the
 * cached value.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Today Panel Updater")]
    public sealed class TodayPanelUpdater : MonoBehaviour
    {
        public UILabel labelDate;
        public UILabel labelWeather;
        public UISprite weatherIcon;
        private TemperatureFormat _temperatureFormat;

        /// <summary>
        /// A start value of -1 makes the first Update with a running game write the date, icon and
        /// weather.
        /// </summary>
        private int _dayNumber = -1;

        void Start()
        {
            Update();
        }

        void Update()
        {
            Player player = Player.Current;
            if (player == null || Game.Current == null)
            {
                return;
            }

            WeatherSimulator weatherSim = Game.WeatherSimulator;
            // A change of format alone refreshes only the weather text. A new day refreshes the
            // date, the icon and the text.
            bool refreshWeather = Game.TemperatureFormat != _temperatureFormat;

            if (Game.Current.DayNumber != _dayNumber)
            {
                _dayNumber = Game.Current.DayNumber;
                refreshWeather = true;

                DateTime date = Game.Current.Date;
                string monthName = DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(date.Month);
                labelDate.text = string.Format(Localization.Localize("Play.Today.Date"), _dayNumber, monthName, date.Day);

                weatherIcon.spriteName = weatherSim.LookupIcon(weatherSim.SkyType);
            }

            if (refreshWeather)
            {
                _temperatureFormat = Game.TemperatureFormat;

                // The temperature is rounded before conversion and rounded again after it; for
                // example, 71.6 becomes 72 before FahrenheitToCelsius runs.
                int degrees = Mathf.RoundToInt(weatherSim.Temperature);
                // The sky name is the localized array entry at the SkyType's integer value, so the
                // enum order must match that array.
                string sky = Localization.LocalizeNthInArray("Sky.Name", (int)weatherSim.SkyType);

                switch (Game.TemperatureFormat)
                {
                    case TemperatureFormat.Fahrenheit:
                        labelWeather.text = string.Format(Localization.Localize("Play.Today.Weather.F"), degrees, sky);
                        break;

                    case TemperatureFormat.Celsius:
                        degrees = Mathf.RoundToInt(AnarchyMathUtility.FahrenheitToCelsius(degrees));
                        labelWeather.text = string.Format(Localization.Localize("Play.Today.Weather.C"), degrees, sky);
                        break;
                }
            }
        }
    }
}
