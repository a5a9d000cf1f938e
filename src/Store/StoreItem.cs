using UnityEngine;

namespace AntWar.Store {
    /// <summary>
    /// Defines a generic item that can be purchased or unlocked in the store, such as a new bug, or a level-up.
    /// </summary>
    [AddComponentMenu("AntWar/Store/General Item")]
    public class StoreItem : MonoBehaviour {
        [SerializeField]
        private UIAtlas _iconAtlas;

        [SerializeField]
        private string _iconSpriteName;

        /// <summary>
        /// The cost to purchase this item with gems.
        /// </summary>
        [SerializeField]
        private int _gemCost;

        /// <summary>
        /// Gets or sets the in-app-purchasable item associated with this store item (via Unibiller).
        /// </summary>
        /// <remarks>Leave this as null to disable in-app-purchasing functionality for this item.</remarks>
        [SerializeField]
        private string _iapPurchasableId;

        /// <summary>
        /// These three caches are filled on first read and are not serialized, so each new instance
        /// looks its text up again.
        /// </summary>
        [System.NonSerialized]
        private string _localizedLabel;

        [System.NonSerialized]
        private string _localizedDescription;

        [System.NonSerialized]
        private string _localizedDetail;

        /// <summary>
        /// Gets or sets the level the store item will grant the user.
        /// </summary>
        [Range(1, 1000)]
        [SerializeField]
        private int _level = 1;

        /// <summary>
        /// Gets or sets the name of the upgrade the user will receive when they purchase the unlock for the parent level.
        /// </summary>
        /// <remarks>Leave blank to not reward any upgrade to the user.</remarks>
        [SerializeField]
        private string _upgradeName = string.Empty;

        /// <summary>
        /// The minimum level the player must be in order to purchase this item.
        /// </summary>
        [SerializeField]
        private int _requiredPlayerLevel = 1;

        /// <summary>
        /// Gets the icon atlas used by this store item.
        /// </summary>
        public UIAtlas IconAtlas
        {
            get { return _iconAtlas; }
        }

        /// <summary>
        /// Gets the sprite name of the icon used by this store item.
        /// </summary>
        public string IconSpriteName
        {
            get { return _iconSpriteName; }
        }

        /// <summary>
        /// Gets or sets the level the store item will grant the user.
        /// </summary>
        public virtual int Level
        {
            get { return this._level; }
            // The setter clamps values to at least 1. The inspector Range attribute limits edits
            // to 1 to 1000.
            set { this._level = Mathf.Max(1, value); }
        }

        /// <summary>
        /// Gets or sets the name of the upgrade the user will receive when they purchase the unlock for the parent level.
        /// </summary>
        /// <remarks>Leave blank to not reward any upgrade to the user.</remarks>
        public virtual string UpgradeName
        {
            get { return this._upgradeName; }
            set { this._upgradeName = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this store item should grant the player an upgrade.
        /// </summary>
        public bool IsUpgrade
        {
            get { return !string.IsNullOrEmpty(this._upgradeName); }
        }

        /// <summary>
        /// Gets or sets the level the player must be in order to purchase this item.
        /// </summary>
        public virtual int RequiredPlayerLevel
        {
            get { return this._requiredPlayerLevel; }
            set { this._requiredPlayerLevel = value; }
        }

        /// <summary>
        /// The cost to purchase this item with gems.
        /// </summary>
        public virtual int GemCost
        {
            get { return this._gemCost; }
            set { this._gemCost = value; }
        }

        /// <summary>
        /// Gets or sets the in-app-purchasable item associated with this store item (via Unibiller).
        /// </summary>
        /// <remarks>Leave this as null to disable in-app-purchasing functionality for this item.</remarks>
        public virtual string IapPurchasableId
        {
            get { return this._iapPurchasableId; }
            set { this._iapPurchasableId = value; }
        }

        /// <summary>
        /// Gets a value indicating whether or not this store item is a real-time currency purchase.
        /// </summary>
        public bool IsIap
        {
            // An IAP item is any item with a non-empty id. An empty string is treated the same as
            // null.
            get { return !string.IsNullOrEmpty(this._iapPurchasableId); }
        }

        /// <summary>
        /// Gets the localized item name.
        /// </summary>
        public string Label
        {
            get
            {
                // A missing key caches string.Empty rather than null, so the lookup happens only
                // once per instance.
                if (this._localizedLabel == null)
                {
                    // The key is built from the GameObject name, for example
                    // "Store.Item[Soldier].Label".
                    string localizationKey = "Store.Item[" + base.name + "].Label";
                    this._localizedLabel = Localization.instance.ContainsKey(localizationKey) ? Localization.Localize(localizationKey) : string.Empty;
                }

                return this._localizedLabel;
            }
        }

        /// <summary>
        /// Gets the localized item description.
        /// </summary>
        public string Description
        {
            get
            {
                if (this._localizedDescription == null)
                {
                    string localizationKey = "Store.Item[" + base.name + "].Description";
                    this._localizedDescription = Localization.instance.ContainsKey(localizationKey) ? Localization.Localize(localizationKey) : string.Empty;
                }

                return this._localizedDescription;
            }
        }

        /// <summary>
        /// Gets the localized item detail description.
        /// </summary>
        /// <value>The detail.</value>
        public string Detail
        {
            get
            {
                if (this._localizedDetail == null)
                {
                    string localizationKey = "Store.Item[" + base.name + "].Detail";
                    this._localizedDetail = Localization.instance.ContainsKey(localizationKey) ? Localization.Localize(localizationKey) : string.Empty;
                }

                return this._localizedDetail;
            }
        }
    }

    /// <summary>
    /// Defines a component that may be used by store items to reward the player with new goods when purchased.
    /// </summary>
    public abstract class StoreItemRewarder : MonoBehaviour {
        /// <summary>
        /// Called when the store item is to be purchased by the player. Use this method to reward the player with their chosen item.
        /// </summary>
        public abstract void Reward();
    }
}
