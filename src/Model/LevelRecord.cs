/*
 * Describes one level by its number, its population cap, a level-up message and a list of level-up
 * modifiers. The level's lower population bound is not stored. It is worked out from the previous
 * level held by the owning LevelStore, so a record only gives sensible ranges while that store
 * keys its levels by consecutive numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
    [Serializable]
    public sealed class LevelRecord : EventChanceModifierRecord, IRecord<int>
    {
        /// <summary>
        /// The owning store is needed by MinimumPopulation to find the previous level.
        /// </summary>
        [SerializeField] LevelStore _manager;
        /// <summary>
        /// Internal so that LevelStore.Remove can renumber records in place, and it also serves as
        /// the IRecord key.
        /// </summary>
        [SerializeField] internal int _number;
        [SerializeField] int _maximumPopulation;
        [SerializeField] string _levelUpMessage;

        [SerializeField]
        public List<LevelUpModifier> levelUpModifiers;

        public LevelRecord(LevelStore manager, int levelNumber, int maximumPopulation)
        {
            _manager = manager;
            _number = levelNumber;
            _maximumPopulation = maximumPopulation;
            _levelUpMessage = string.Empty;
            this.levelUpModifiers = new List<LevelUpModifier>();
        }

        int IRecord<int>.Key
        {
            get { return _number; }
        }

        public LevelStore Manager
        {
            get { return _manager; }
        }

        public int LevelNumber
        {
            get { return _number; }
        }

        public int MinimumPopulation
        {
            // A level starts one above the previous level's cap. For example, if level 1 caps at
            // 10, then level 2 starts at 11. Level 1 and any lower number start at 0.
            get { return LevelNumber > 1 ? Manager.Lookup(LevelNumber - 1).MaximumPopulation + 1 : 0; }
        }

        public int MaximumPopulation
        {
            get { return _maximumPopulation; }
        }

        public string LevelUpMessage
        {
            get { return _levelUpMessage; }
            set { _levelUpMessage = value; }
        }
    }
}
