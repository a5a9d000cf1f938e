/*
 * Keys event chance data by a SkyType value, which it exposes both as the explicit IRecord key and
 * as a public property.
 */
using System;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
    [Serializable]
    public sealed class SkyRecord : EventChanceModifierRecord, IRecord<SkyType>
    {
        [SerializeField] SkyType _skyType;

        public SkyRecord(SkyType type)
        {
            _skyType = type;
        }

        SkyType IRecord<SkyType>.Key
        {
            get { return _skyType; }
        }

        public SkyType SkyType
        {
            get { return _skyType; }
        }
    }
}
