/*
 * Holds one record per sky type. Add and Remove throw, and the overridden Clear, which Create
 * calls, rebuilds the records from the enum's values.
 */
using System;

namespace AntWar.Model
{
    public sealed class SkyRecordStore : EventChanceModifierStore<SkyType, SkyRecord>
    {
        public SkyRecordStore() { }

        public static SkyRecordStore Create(string name, AntSystemModel model)
        {
            SkyRecordStore store = CreateHelper<SkyRecordStore>(name, model);
            store.Clear();
            return store;
        }

        #region Overrides

        public override void Add(SkyRecord record)
        {
            throw new NotSupportedException("Cannot add sky types.");
        }

        public override void Remove(SkyType key)
        {
            throw new NotSupportedException("Cannot remove sky type.");
        }

        public override void Clear()
        {
            base.Clear();
            // One record is created for each value returned by Enum.GetValues. It goes through
            // base.Add, because this class's Add throws.
            foreach (SkyType skyType in Enum.GetValues(typeof(SkyType)) as SkyType[])
            {
                base.Add(new SkyRecord(skyType));
            }
        }

        #endregion
    }
}
