using UnityEngine;

namespace AntWar.Store {
    /// <summary>
    /// Defines an item display that handles the display of store items.
    /// </summary>
    [AddComponentMenu("")]
    public abstract class StoreItemTemplate : MonoBehaviour {
        /// <summary>
        /// The current stage number, if stage count is > 1.
        /// </summary>
        [HideInInspector] public int stage;

        /// <summary>
        /// The total number of stages for this item in the listing.
        /// </summary>
        /// <remarks>If the value is 1 then stage information will not be displayed.</remarks>
        [HideInInspector] public int stageCount;

        private StoreItem _item;

        /// <summary>
        /// Gets or sets the item associated with this template.
        /// </summary>
        public StoreItem Item {
            get { return _item; }
            set {
                // Reassigning the same item does nothing, so repopulating only happens on a real
                // change.
                if (value == _item) {
                    return;
                }

                StoreItem oldItem = _item;
                _item = value;
                OnItemChanged(oldItem);
            }
        }

        /// <summary>
        /// Called when the template's item is changed.
        /// </summary>
        /// <param name="oldItem">The previous item.</param>
        protected virtual void OnItemChanged(StoreItem oldItem) {
            // The template is populated before its state is refreshed, so state colouring applies
            // to labels that are already filled in.
            this.OnPopulate();
            this.OnRefreshState();
        }

        /// <remarks>
        /// Make sure to call this base method from within derived types.
        /// </remarks>
        protected virtual void OnEnable() {
            // Refreshes on every enable so that button and colour states catch up with changes
            // made while the template was hidden.
            this.OnRefreshState();
        }

        protected virtual void OnDisable() {
        }

        /// <summary>
        /// Populate item details.
        /// </summary>
        public virtual void OnPopulate() {
        }

        /// <summary>
        /// Refreshes the state of any controls displayed by this item display based on the item's properties.
        /// </summary>
        public virtual void OnRefreshState() {
        }

        /// <summary>
        /// When this item template is associated with a purchasable item, this method should call back to the associated item and cause it to reward the player with their purchase.
        /// </summary>
        /// <remarks>It is not necessary to reward the player for repurchases (eg, having already purchased an item, the item is purchased again).</remarks>
        public virtual void RewardGoods() {
        }
    }
}
