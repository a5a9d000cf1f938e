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
        /// valid locations are kept.
        /// </summary>
        public void CleanupAdjacencyData()
        {
            foreach (LocationRecord record in this)
            {
                foreach (string key in record.TravelDestinations)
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
