/*
 * Keeps levels numbered from 1 in list order and maps a population to its level. Add(int) is the
 * only way in: it takes the next number and rejects a repeated cap. Remove closes the gap in the
 * numbering, because each level's minimum population is read from the level numbered one below it.
 */
using System;
using System.Collections.Generic;

namespace AntWar.Model
{
    public sealed class LevelStore : EventChanceModifierStore<int, LevelRecord>
    {
        public LevelStore() { }

        /// <summary>
        /// The store is cleared before it is returned, so it starts from its cleared state.
        /// </summary>
        public static LevelStore Create(string name, AntSystemModel model)
        {
            LevelStore store = CreateHelper<LevelStore>(name, model);
            store.Clear();
            return store;
        }

        /// <summary>
        /// Returns the first level whose range holds the population, or the last level if none
        /// does. For example, with caps of 10 and 25, a population of 5 gives level 1 and 18 gives
        /// level 2. Both 100 and -3 give level 2. The store must hold at least one level.
        /// </summary>
        public LevelRecord LookupByPopulation(int population)
        {
            List<LevelRecord> records = Records;
            int count = records.Count;
            LevelRecord record = records[count - 1]; // last record by default

            for (int i = 0; i < count; i++)
            {
                if (population >= records[i].MinimumPopulation && population <= records[i].MaximumPopulation)
                {
                    record = records[i];
                    break;
                }
            }

            return record;
        }

        public override void Add(LevelRecord record)
        {
            // Blocked so that every level gets its number and manager from Add(int).
            throw new InvalidOperationException("Level records should be added using Add(int) instead.");
        }

        public LevelRecord Add(int maximumPopulation)
        {
            // Two levels with the same cap would give overlapping ranges, so a repeated cap throws
            // instead.
            int index = Records.FindIndex((item) => item.MaximumPopulation == maximumPopulation);
            if (index != -1)
            {
                throw new InvalidOperationException(string.Format("Level manager already contains " +
                    "a level with a maximum population of '{0}'.", maximumPopulation));
            }
            // For example, with caps of 10 and 25 stored, Add(50) creates level 3, whose minimum
            // is then 26.
            LevelRecord record = new LevelRecord(this, this.Count + 1, maximumPopulation);
            base.Add(record);
            return record;
        }

        /// <summary>
        /// After a removal, levels are renumbered 1..Count in list order, and keyed again by their
        /// new numbers, so the lookup of number - 1 still finds the previous level.
        /// </summary>
        public override void Remove(int levelNumber)
        {
            base.Remove(levelNumber);
            List<LevelRecord> records = Records;
            int count = records.Count;
            // The map is emptied first so that no entry stays under an old number. For example,
            // removing level 2 of three turns old level 3 into level 2, and key 3 disappears.
            Map.Clear();
            for (int i = 0; i < count; i++)
            {
                records[i]._number = i + 1; // re-order level numbers
                Map[records[i]._number] = records[i];
            }
        }
    }
}
