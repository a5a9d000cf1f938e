/*
 * Holds a job's name with an offence and a defence modifier as serializable fields, each read and
 * written through a matching property with no checks on the values.
 */
using System;
using UnityEngine;

namespace AntWar.Model
{
    [Serializable]
    public sealed class JobRecord
    {
        [SerializeField] string _name;
        [SerializeField] float _offenceModifier;
        [SerializeField] float _defenceModifier;

        /// <summary>
        /// The parameterless constructor leaves the name null and both modifiers at zero.
        /// </summary>
        public JobRecord() { }
        public JobRecord(string name, float offenceModifier, float defenceModifier)
        {
            _name = name;
            _offenceModifier = offenceModifier;
            _defenceModifier = defenceModifier;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public float OffenceModifier
        {
            get { return _offenceModifier; }
            set { _offenceModifier = value; }
        }

        public float DefenceModifier
        {
            get { return _defenceModifier; }
            set { _defenceModifier = value; }
        }
    }
}
