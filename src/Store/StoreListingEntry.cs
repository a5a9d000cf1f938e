using System.Collections.Generic;
using UnityEngine;

namespace AntWar.Store {
    /// <summary>
    /// Represents an entry in the store listing.
    /// </summary>
    [System.Serializable]
    public sealed class StoreListingEntry {
        /// <summary>
        /// The template of the store listing entry, or the default template if null.
        /// </summary>
        [SerializeField]
        private StoreItemTemplate _template;

        /// <summary>
        /// Gets or sets the template used to display items offered in this listing in the store.
        /// </summary>
        public StoreItemTemplate Template {
            get { return _template; }
            set { _template = value; }
        }

        /// <summary>
        /// Duplicate items in the listing with updated properties.
        /// Typically used to define multiple generations of a given item with upgrades at each generation.
        /// </summary>
        [SerializeField]
        private List<Stage> _stages = new List<Stage>();

        /// <summary>
        /// Gets the collection of stages defined for this entry.
        /// </summary>
        public IList<Stage> Stages {
            get { return _stages; }
        }

        /// <summary>
        /// Gets the first stage in the list of available stages, or null if there are no stages.
        /// </summary>
        public Stage FirstStage {
            get { return _stages.Count > 0 ? _stages[0] : null; }
        }

        /// <summary>
        /// Gets the last stage in the list of available stages, or null if there are no stages.
        /// </summary>
        public Stage LastStage {
            get { return _stages.Count > 0 ? _stages[_stages.Count - 1] : null; }
        }

        /// <summary>
        /// Determines the index of the next stage to be purchased.
        /// </summary>
        /// <returns>The next stage index in <see cref="Stages"/>, otherwise -1 if all stages have been purchased.</returns>
        public int FindIndexOfNextStage() {
            // Stages are checked in list order. The first stage that is not an upgrade, or whose
            // upgrade the player lacks, counts as next.
            for (int index = 0; index < this.Stages.Count; index++) {
                Stage stage = this.Stages[index];

                // A non-upgrade stage can never be recorded as owned, so it stays "next"
                // permanently and every stage after it is never reached.
                if (!stage.Item.IsUpgrade) {
                    return index;
                }

                if (!Player.Current.HasUpgrade(stage.Item.UpgradeName, stage.Item.Level)) {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the entry who has the next non-purchased stage of this item.
        /// </summary>
        /// <returns>A stage reference, otherwise null if all stages have been purchased.</returns>
        public Stage FindNextStage() {
            int index = this.FindIndexOfNextStage();
            // The result is null both for an empty list and when every stage is owned.
            return index != -1 ? this.Stages[index] : null;
        }

        /// <summary>
        /// Define a stage for an item.
        /// </summary>
        [System.Serializable]
        public sealed class Stage {
            /// <summary>
            /// An item to be purchased, given the result of previous transactions.
            /// </summary>
            [SerializeField]
            private StoreItem _item;

            public StoreItem Item {
                get { return _item; }
                set { _item = value; }
            }
        }
    }
}
