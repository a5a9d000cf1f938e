/*
 * Holds one weather record per month. Add and Remove throw, and the overridden Clear, which Create
 * calls, rebuilds months 1 to 12.
 */
using System;

namespace AntWar.Model
{
    public sealed class WeatherRecordStore : EventChanceModifierStore<int, WeatherRecord>
    {
        public WeatherRecordStore() { }

        public static WeatherRecordStore Create(string name, AntSystemModel model)
        {
            WeatherRecordStore store = CreateHelper<WeatherRecordStore>(name, model);
            store.Clear();
            return store;
        }

        #region Overrides

        public override void Add(WeatherRecord record)
        {
            throw new NotSupportedException("Cannot add weather records.");
        }

        public override void Remove(int month)
        {
            throw new NotSupportedException("Cannot remove weather records.");
        }

        public override void Clear()
        {
            base.Clear();
            // Months are numbered from 1 to 12. Each is added through base.Add, because this
            // class's Add throws.
            for (int i = 1; i <= 12; i++)
            {
                base.Add(new WeatherRecord(i));
            }
        }

        #endregion
    }
}
