/*
 * Keys a season's event chance data by its number, and looks up the season name from that number
 * each time it is read.
 */
using System;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
    [Serializable]
    public sealed class SeasonRecord : EventChanceModifierRecord, IRecord<int>
    {
        [SerializeField] int _number;

        public SeasonRecord(int seasonNumber)
        {
            _number = seasonNumber;
        }

        public string Name
        {
            get { return AnarchyDateUtility.SeasonNameFromNumber(_number); }
        }

        public int Key
        {
            get { return _number; }
        }
    }
}
