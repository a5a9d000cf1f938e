using System.Collections.Generic;

namespace AntWar.Model
{
    /// <summary>
    /// Location records keyed by name.
    /// </summary>
    public sealed class LocationRecordStore : EventChanceModifierStore<string, LocationRecord>
    {
        public LocationRecordStore() { }

        public static LocationRecordStore Create(string name, AntSystemModel model)
        {
            LocationRecordStore store = CreateHelper<LocationRecordStore>(name, model);
            store.Clear();
            return store;
        }

        /// <summary>
        /// Removes route entries whose destination name is no longer a key in this store. Routes to
        /// valid locations are kept. A copy of the routes is walked, as each removal shifts the list.
        /// </summary>
        public void CleanupAdjacencyData()
        {
            foreach (LocationRecord record in this)
            {
                foreach (string key in new List<string>(record.TravelDestinations))
                {
                    if (!ContainsKey(key))
                    {
                        record.MarkCanTravelTo(key, false);
                    }
                }
            }
        }
    }
}
