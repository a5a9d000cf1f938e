/*
 * Holds a fixed set of four season records. Add and Remove throw, and Clear rebuilds seasons 1 to
 * 4, so the call to Clear inside Create is what fills a new store.
 */
using System;

namespace AntWar.Model
{
    public sealed class SeasonRecordStore : EventChanceModifierStore<int, SeasonRecord>
    {
        const int SeasonRecords = 4;

        public SeasonRecordStore() { }

        public static SeasonRecordStore Create(string name, AntSystemModel model)
        {
            SeasonRecordStore store = CreateHelper<SeasonRecordStore>(name, model);
            store.Clear();
            return store;
        }

        #region Overrides

        public override void Add(SeasonRecord record)
        {
            throw new NotSupportedException("Cannot add seasons.");
        }

        public override void Remove(int seasonNumber)
        {
            throw new NotSupportedException("Cannot remove seasons.");
        }

        public override void Clear()
        {
            base.Clear();
            for (int i = 1; i <= SeasonRecords; i++)
            {
                // This uses base.Add because this class's Add override throws.
                base.Add(new SeasonRecord(i));
            }
        }

        #endregion
    }
}
