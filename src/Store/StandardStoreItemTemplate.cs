using System;
using UnityEngine;

namespace AntWar.Store {
    /// <summary>
    /// Displays a store item using a very simple layout.
    /// </summary>
    [AddComponentMenu("AntWar/Store/Standard Item Template")]
    public class StandardStoreItemTemplate : StoreItemTemplate {
        #region Member Variables (Set in Inspector)
        /// <summary>
        /// The item icon sprite.
        /// </summary>
        public UISprite iconSprite;

        /// <summary>
        /// The stage label.
        /// </summary>
        public UILabel stageLabel;

        /// <summary>
        /// The item description label.
        /// </summary>
        public UILabel descriptionLabel;

        /// <summary>
        /// The gem cost icon.
        /// </summary>
        public UISprite gemCostIcon;

        /// <summary>
        /// The gem cost label.
        /// </summary>
        public UILabel gemCostLabel;

        /// <summary>
        /// The required player level icon.
        /// </summary>
        public UISprite requiredPlayerLevelIcon;

        /// <summary>
        /// The required player level label.
        /// </summary>
        public UILabel requiredPlayerLevelLabel;

        /// <summary>
        /// The IAP price label.
        /// </summary>
        public UILabel iapPriceLabel;

        /// <summary>
        /// The purchase button.
        /// </summary>
        public UIWidget purchaseButton;

        /// <summary>
        /// The sound to play upon successfully purchasing an item.
        /// </summary>
        public AudioClip purchasedItemSound;
        #endregion

        #region Member Variables (upkeep)

        /// <summary>
        /// Filled on first read through UnibillerItem; stays null for items that have no IAP id.
        /// </summary>
        private PurchasableItem _unibillerItemCache;

        #endregion

        #region Extra Settings

        /// <summary>
        /// The button color when it is activated.
        /// </summary>
        public Color buttonActiveColor = new Color(0f, 1f, 0f, 1f);

        /// <summary>
        /// The button color when it is inactivated.
        /// </summary>
        public Color buttonInactiveColor = new Color(0.9f, 0.9f, 0.9f, 0.8f);

        /// <summary>
        /// The required player level color.
        /// </summary>
        public Color requirementColor = Color.black;

        /// <summary>
        /// The color given to the required level of an item that has not yet met its requirement.
        /// </summary>
        public Color requirementNotMetColor = Color.red;
        #endregion

        #region Propeties

        private PurchasableItem UnibillerItem {
            get {
                // Looked up only once a non-null result exists, so a missing Unibiller entry is
                // searched for again on every read.
                if (_unibillerItemCache == null && this.Item.IsIap) {
                    _unibillerItemCache  = Unibiller.GetPurchasableItemById(this.Item.IapPurchasableId);
                }

                return _unibillerItemCache;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not this item template is for a consumable IAP item.
        /// </summary>
        /// <remarks>If this returns false then one of the following has happened: There is no IAP or
        /// Unibiller is not set up with an IAP item for the PurchasableId.</remarks>
        public bool IsConsumableIap {
            get {
                PurchasableItem item = this.UnibillerItem;
                return item != null && item.PurchaseType == PurchaseType.Consumable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not this item template is for a non-consumable IAP item.
        /// </summary>
        /// <remarks>If this returns false then one of the following has happened: There is no IAP or
        /// Unibiller is not set up with an IAP item for the PurchasableId.</remarks>
        public bool IsNonConsumableIap {
            get {
                PurchasableItem item = this.UnibillerItem;
                return item != null && item.PurchaseType == PurchaseType.NonConsumable;
            }
        }

         /// <summary>
        /// Gets a value indicating whether or not the player has a non-consumable IAP.
        /// </summary>
        public bool HasPlayerPurchasedNonConsumableIap {
            get {
                // Counts as owned only when the purchase count is exactly 1.
                return this.IsNonConsumableIap && Unibiller.GetPurchaseCount(this.UnibillerItem) == 1;
            }
        }
        #endregion

        #region Method Overrides

        /// <summary>
        /// Populate item details.
        /// </summary>
        public override void OnPopulate() {
            Player player = Player.Current;
            StoreItem item = this.Item;
            if (item == null) {
                return;
            }

            // Set sprite image
            this.iconSprite.atlas = item.IconAtlas;
            this.iconSprite.spriteName = !string.IsNullOrEmpty(item.IconSpriteName) ? item.IconSpriteName : item.name;
            this.iconSprite.MakePixelPerfect();

            // Update stage label
            if (this.stageCount > 1) {
                // The stage label reads "max" once the player already holds this item's upgrade at
                // its level, which happens when the listing falls back to its last, already bought
                // stage.
                bool isMaxLevel = player.HasUpgrade(item.UpgradeName, item.Level);
                if (isMaxLevel) {
                    this.stageLabel.text = string.Format(Localization.Localize("Store.Item.MaxStage"), this.stage);
                } else {
                    this.stageLabel.text = string.Format(Localization.Localize("Store.Item.Stage"), this.stage);
                }

                this.stageLabel.gameObject.SetActive(true);
            } else {
                this.stageLabel.gameObject.SetActive(false);
            }

            // Set main description text.
            if (this.descriptionLabel != null) {
                this.descriptionLabel.color = Color.white;
                // The leading colour tag makes the whole description black, and
                // BuildItemDescription's own colour tags nest inside it.
                this.descriptionLabel.text = "[000000]" + BuildItemDescription();
            }

            // Toggle IAP stuff
            if (item.IsIap) {
                // This looks the item up again rather than using UnibillerItem, and reads the
                // price straight from the result.
                this.iapPriceLabel.text = Unibiller.GetPurchasableItemById(item.IapPurchasableId).localizedPriceString;

                this.gemCostIcon.gameObject.SetActive(false);
                this.gemCostLabel.gameObject.SetActive(false);
                this.requiredPlayerLevelIcon.gameObject.SetActive(false);
                this.requiredPlayerLevelLabel.gameObject.SetActive(false);
                this.iapPriceLabel.gameObject.SetActive(true);
            } else {
                gemCostLabel.text = item.GemCost.ToString("N0");
                requiredPlayerLevelLabel.text = item.RequiredPlayerLevel.ToString();

                gemCostIcon.gameObject.SetActive(true);
                gemCostLabel.gameObject.SetActive(true);
                requiredPlayerLevelIcon.gameObject.SetActive(true);
                requiredPlayerLevelLabel.gameObject.SetActive(true);
                this.iapPriceLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Composes the description text. The label is formatted into the description's {0}
        /// placeholder, and the detail is appended after a space.
        /// </summary>
        private string BuildItemDescription() {
            StoreItem item = this.Item;
            string label = item.Label;
            string description = item.Description;
            string detail = item.Detail;

            // Inject label details into the description.
            if (!String.IsNullOrEmpty(label)) {
                // Example: the label "Soldier" with the description "Train {0} faster" gives
                // "Train [ff0000]Soldier[-] faster".
                label = String.Format("[ff0000]{0}[-]", label);
                // The description is used as a format string only when a label exists, so any
                // braces it contains must be valid format syntax.
                description = String.Format(description, label);
            }

            // Add "MaxCap" description
            if (!String.IsNullOrEmpty(detail)) {
                description = String.Format("{0} [0000ff]{1}[-]", description, detail);
            }

            return description;
        }

        /// <summary>
        /// Refreshes the state of any controls displayed by this item display based on the item's properties.
        /// </summary>
        public override void OnRefreshState() {
            Player player = Player.Current;
            StoreItem item = this.Item;
            if (item == null) {
                return;
            }

            // IAP items skip the gem and level colouring, because OnPopulate hides those labels
            // for them.
            if (!item.IsIap) {
                // Determine whether the player cannot meet requirements and deactivate purchase button
                bool isMetGemRequirement = player.Resources.Gems >= item.GemCost;
                bool isMetPlayerLevelRequirement = player.Level.LevelNumber >= item.RequiredPlayerLevel;

                gemCostLabel.color = isMetGemRequirement ? requirementColor : requirementNotMetColor;
                requiredPlayerLevelLabel.color = isMetPlayerLevelRequirement ? requirementColor : requirementNotMetColor;
            }

            // Toggle purchase button
            if (purchaseButton != null) {
                // Owned items hide the button entirely, while items that cannot be afforded keep
                // it visible in the inactive colour.
                if (this.HasAlreadyPurchased) {
                    this.purchaseButton.gameObject.SetActive(false);
                } else {
                    this.purchaseButton.gameObject.SetActive(true);
                    this.purchaseButton.color = this.CanPurchase ? this.buttonActiveColor : this.buttonInactiveColor;
                }
            }
        }

        /// <summary>
        /// Treated as owned when the player holds this item's upgrade at its level, or when a
        /// non-consumable IAP has been bought once.
        /// </summary>
        public virtual bool HasAlreadyPurchased {
            get {
                Player player = Player.Current;
                StoreItem item = this.Item;

                if (item.IsUpgrade && player.HasUpgrade(item.UpgradeName, item.Level)) {
                    return true;
                }

                if (this.HasPlayerPurchasedNonConsumableIap) {
                    // Player has a purchased this time, non-consumable IAP
                    return true;
                }

                // Player has not purchased this item and can buy it again
                return false;
            }
        }


        /// <summary>
        /// Gets whether the player can purchase this item given their current status.
        /// </summary>
        public virtual bool CanPurchase {
            get {
                Player player = Player.Current;
                StoreItem item = this.Item;

                if (this.HasAlreadyPurchased) {
                    return false;
                }

                // Non-IAP Purchase stuff
                if (item.IsIap) {
                    // It's IAP, don't bother with other requirements.
                    return true;
                }

                // Gems are checked before level, and either shortfall blocks the purchase.
                if (!player.CanAffordToSpendGems(item.GemCost)) {
                    return false;
                }

                if (player.Level.LevelNumber < item.RequiredPlayerLevel) {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Called when the purchase button is pressed.
        /// </summary>
        public virtual void OnPressPurchaseButton() {
           if (!this.CanPurchase) {
                return;
            }

            // Purchase item
            Player player = Player.Current;
            StoreItem item = this.Item;

            // For IAP items this only starts the store flow and grants nothing here. The analytics
            // event carries GemCost as its amount under "USD".
            if (item.IsIap) {
                Unibiller.initiatePurchase(item.IapPurchasableId);

                GA.API.Business.NewEvent("IAP:" + item.Label, "USD", item.GemCost);
            } else {
                // OnPurchaseSuccess runs only when the gems were actually spent.
                if (player.SpendGems(item.GemCost)) {
                    this.OnPurchaseSuccess();
                }

                // This event is sent even when SpendGems returns false.
                GA.API.Business.NewEvent("Store:" + item.Label, "Gems", item.GemCost);
            }
        }

        /// <summary>
        /// Called when a purchase has completed successfully.
        /// </summary>
        protected virtual void OnPurchaseSuccess() {
            // At this point the purchase has already been understood to have completed successfully

            Player player = Player.Current;
            StoreItem item = this.Item;

            // Inform the player of the purchase
            player.RecordPurchase(item.name);

            // Reward resources and/or store items to player, as well as other scripted objects
            this.RewardGoods();

            // Play SFX.
            AnarchyAudioUtility.PlaySound(this.purchasedItemSound);
        }

        /// <summary>
        /// Upon purchase, rewards the player with the resources provided by this store item.
        /// </summary>
        public override void RewardGoods() {
            Player player = Player.Current;
            StoreItem item = this.Item;

            // The upgrade is recorded before any rewarder runs, so rewarders and later HasUpgrade
            // checks already see the item as owned.
            if (item.IsUpgrade) {
                player.RecordUpgrade(this.Item.UpgradeName, this.Item.Level);
            }

            // Every StoreItemRewarder on the item's own GameObject runs, in the order
            // GetComponents returns them.
            StoreItemRewarder[] rewarders = item.GetComponents<StoreItemRewarder>();
            foreach (StoreItemRewarder rewarder in rewarders) {
                rewarder.Reward();
            }
        }
        #endregion
    }
}
