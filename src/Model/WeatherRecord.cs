/*
 * Holds one month's weather data: normal and extreme temperatures, the chances of extremes, sky
 * cover and precipitation, plus the event chance data it inherits. The month is the key and is
 * fixed at construction. All other values are settable and can be zeroed with Reset. The chance of
 * a clear sky is not stored but derived from the two cloud chances.
 */
using System;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
    [Serializable]
    public sealed class WeatherRecord : EventChanceModifierRecord, IRecord<int>
    {
        /// <summary>
        /// Serves as the IRecord key and the month number. It has no setter, and Reset leaves it
        /// unchanged.
        /// </summary>
        [SerializeField] int _month;
        [SerializeField] float _minTemp;
        [SerializeField] float _maxTemp;
        [SerializeField] float _extremeHighTemp;
        [SerializeField] float _extremeLowTemp;
        [SerializeField] float _extremeHighChance;
        [SerializeField] float _extremeLowChance;
        /// <summary>
        /// Together with _cloudyChance, this is a fraction of 1, since ClearSkyChance takes the
        /// remainder of 1 after both.
        /// </summary>
        [SerializeField] float _partlyCloudyChance;
        [SerializeField] float _cloudyChance;
        [SerializeField] float _precipitationChance;

        public WeatherRecord(int month)
        {
            _month = month;
        }

        int IRecord<int>.Key
        {
            get { return _month; }
        }

        public int Month
        {
            get { return _month; }
        }

        public string MonthName
        {
            // The name is looked up from the month number each time it is read.
            get { return AnarchyDateUtility.MonthNameFromNumber(_month); }
        }

        public float MinTemp
        {
            get { return _minTemp; }
            set { _minTemp = value; }
        }

        public float MaxTemp
        {
            get { return _maxTemp; }
            set { _maxTemp = value; }
        }

        public float ExtremeHighTemp
        {
            get { return _extremeHighTemp; }
            set { _extremeHighTemp = value; }
        }

        public float ExtremeLowTemp
        {
            get { return _extremeLowTemp; }
            set { _extremeLowTemp = value; }
        }

        public float ExtremeHighChance
        {
            get { return _extremeHighChance; }
            set { _extremeHighChance = value; }
        }

        public float ExtremeLowChance
        {
            get { return _extremeLowChance; }
            set { _extremeLowChance = value; }
        }

        public float ClearSkyChance
        {
            // For example, a partly cloudy chance of 0.3 and a cloudy chance of 0.5 leave 0.2.
            // Nothing keeps the result within 0 to 1: values of 0.6 and 0.7 give -0.3.
            get { return 1 - PartlyCloudyChance - CloudyChance; }
        }

        public float PartlyCloudyChance
        {
            get { return _partlyCloudyChance; }
            set { _partlyCloudyChance = value; }
        }

        public float CloudyChance
        {
            get { return _cloudyChance; }
            set { _cloudyChance = value; }
        }

        public float PrecipitationChance
        {
            get { return _precipitationChance; }
            set { _precipitationChance = value; }
        }

        /// <summary>
        /// Zeroes every value except the month, so after a Reset the ClearSkyChance is 1.
        /// </summary>
        public void Reset()
        {
            _minTemp = 0;
            _maxTemp = 0;
            _extremeHighTemp = 0;
            _extremeLowTemp = 0;
            _extremeHighChance = 0;
            _extremeLowChance = 0;
            _partlyCloudyChance = 0;
            _cloudyChance = 0;
            _precipitationChance = 0;
        }
    }
}
