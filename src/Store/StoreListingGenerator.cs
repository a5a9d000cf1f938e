using System.Collections.Generic;
using UnityEngine;

namespace AntWar.Store {
    /// <summary>
    /// Component responsible for managing the UI presentation of store items.
    /// Each item is presented by instantiating a prefab based on presentation rules set up by the user.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    [AddComponentMenu("AntWar/Store/Listing Generator")]
    public class StoreListingGenerator : MonoBehaviour {
        /// <summary>
        /// When a store has reached max capacity or all upgrades have been purchased for an item, this setting causes
        /// the final store item to be hidden.
        /// </summary>
        [SerializeField]
        private bool _hideMaxedEntries;

        [SerializeField]
        private bool _anchorEntriesToSides = true;

        /// <summary>
        /// The default item to use when generating the list.
        /// </summary>
        [SerializeField]
        private StoreItemTemplate _defaultItemTemplate;

        /// <summary>
        /// The vertical spacing between store items.
        /// </summary>
        [SerializeField]
        private float _spacing = 4f;

        /// <summary>
        /// The items that comprise the contents of this store list.
        /// </summary>
        [SerializeField]
        private List<StoreListingEntry> _entries = new List<StoreListingEntry>();

        /// <summary>
        /// Trailing space to pad the listing on the Y axis.
        /// </summary>
        [SerializeField]
        private float _trailingSpace;

        /// <summary>
        /// Gets or sets whether store items should be hidden once fully maxed and also handling upgrade stages.
        /// </summary>
        public bool HideMaxedEntries {
            get { return this._hideMaxedEntries; }
            set { this._hideMaxedEntries = value; }
        }

        public bool AnchorEntriesToSides {
            get { return _anchorEntriesToSides; }
            set { _anchorEntriesToSides = value; }
        }

        /// <summary>
        /// Gets or sets the default item template to use when generating the list.
        /// </summary>
        public StoreItemTemplate DefaultItemTemplate {
            get { return this._defaultItemTemplate; }
            set { this._defaultItemTemplate = value; }
        }

        /// <summary>
        /// Gets or sets the vertical spacing between store items.
        /// </summary>
        public float Spacing {
            get { return this._spacing; }
            set { this._spacing = value; }
        }

        /// <summary>
        /// Gets or sets the trailing space to pad the listing on the Y axis.
        /// </summary>
        public float TrailingSpace {
            get { return this._trailingSpace; }
            set { this._trailingSpace = value; }
        }

        /// <summary>
        /// Gets the items that comprise the contents of this store list.
        /// </summary>
        public IList<StoreListingEntry> Entries {
            get { return this._entries; }
        }

        private Transform _cachedTransform;

        /// <summary>
        /// Gets the cached transform of this behaviour.
        /// </summary>
        private Transform cachedTransform {
            get {
                if (_cachedTransform == null) {
                    _cachedTransform = transform;
                }

                return _cachedTransform;
            }
        }

        /// <summary>
        /// Contains a collection of generated item display instances, each tied to an entry in the listing.
        /// </summary>
        private List<StoreItemTemplate> _entryInstances;

        /// <summary>
        /// If true, the store needs new Item selections and a layout refresh
        /// </summary>
        private bool _refreshLayout;

        /// <summary>
        /// Called to begin.
        /// </summary>
        protected virtual void Start() {
            // The listing is built once. After that, the timer only reselects items and lays them
            // out again, without creating new instances.
            this.GenerateListing();

            // Schedule callback to refresh item display state
            this.InvokeRepeating("RefreshEntryItems", 0f, 0.2f);
        }

        /// <summary>
        /// Generates the listing.
        /// </summary>
        private void GenerateListing() {
            if (_entryInstances == null) {
                _entryInstances = new List<StoreItemTemplate>();
            }

            // See if we should load IAP data.
            bool canLoadIAPs = UnibillInitializer.IsIapAvailableForPlatform;
            // The configuration flag can switch IAP off even on a platform that supports it.
            if (!Game.Configuration.allowInAppPurchases) {
                canLoadIAPs = false;
            }

            // Create display item instances
            foreach (StoreListingEntry entry in this.Entries) {
                // Fetch template to use for entry
                StoreItemTemplate template = entry.Template ?? this.DefaultItemTemplate;

                if (!canLoadIAPs) {
                    // IAP not supported, use fallback item if IAP item is not already owned
                    StoreListingEntry.Stage nextStage = entry.FindNextStage();
                    // Only the current next stage is tested. An entry whose IAP stage is still to
                    // come gets an instance anyway.
                    if (nextStage != null && !string.IsNullOrEmpty(nextStage.Item.IapPurchasableId)) {
                        // IAP item and cannot purchase IAP items (eg, non-iOS platform)
                        // Do not create template instance
                        template = null;
                    }
                }

                // Create an item instance and set it up
                this.AddEntryFromTemplate(template);
            }

            // Make sure to run through a layout pass since our instances may contain a different number of templates than previously instatiated
            _refreshLayout = true;

            // Refresh display items based on store item selections
            this.RefreshEntryItems();
        }

        /// <summary>
        /// Adds an store listing entry based on a template.
        /// </summary>
        /// <param name="template">The template.</param>
        private void AddEntryFromTemplate(StoreItemTemplate template) {
            // A null is stored so that _entryInstances stays index-aligned with Entries.
            if (template == null) {
                // Add a place holder.
                _entryInstances.Add(null);
                return;
            }

            // Instantiate
            StoreItemTemplate instance = Instantiate(template) as StoreItemTemplate;

            // Make instance a sibling of this generator instance
            AnarchyGameUtility.SetParentKeepLocalTransform(instance.transform, this.cachedTransform);

            // Keep track of the instance
            this._entryInstances.Add(instance);

            // Anchor widths to left and right sides of list background
            if (AnchorEntriesToSides) {
                UIWidget instanceWidget = instance.GetComponent<UIWidget>();
                if (instanceWidget != null) {
                    instanceWidget.leftAnchor.target = this.cachedTransform;
                    instanceWidget.leftAnchor.Set(0f, 0f);
                    instanceWidget.rightAnchor.target = this.cachedTransform;
                    instanceWidget.rightAnchor.Set(1f, 0f);
                    // ResetAnchors and UpdateAnchors apply the new targets right away, so the
                    // widget's width is correct before layout measures its bounds.
                    instanceWidget.ResetAnchors();
                    instanceWidget.UpdateAnchors();
                }
            }

        }

        /// <summary>
        /// Update entry item selections and display properties.
        /// </summary>
        private void RefreshEntryItems() {
            for (int index = 0; index < this.Entries.Count; index++) {
                StoreListingEntry listingEntry = this.Entries[index];

                // Find instantiated template for entry
                StoreItemTemplate itemTemplate = this._entryInstances[index];
                if (itemTemplate == null) {
                    // Nothing to do
                    continue;
                }

                // Update stage and count data
                int nextStageIndex = listingEntry.FindIndexOfNextStage();
                // Stages are numbered from 1, so when everything is owned, -1 becomes a stage of
                // 0.
                itemTemplate.stage = nextStageIndex + 1;
                itemTemplate.stageCount = listingEntry.Stages.Count;

                // Determine the item to display
                StoreItem itemToPresent = nextStageIndex != -1 ? listingEntry.Stages[nextStageIndex].Item : null;
                // LastStage is null for an entry with no stages, which then presents nothing.
                if (!this.HideMaxedEntries && itemToPresent == null && listingEntry.LastStage != null) {
                    // Hiding maxed items is not enabled and the last item in the entry is maxed
                    // Use the last item of the entry list if there is no next stage.
                    itemToPresent = listingEntry.LastStage.Item;
                }

                // Assign item to the template if this item is not already assigned
                if (itemToPresent != itemTemplate.Item) {
                    // Layout only needs rebuilding when visibility flips, because a change from
                    // one item to another keeps the slot visible.
                    if (itemToPresent == null || itemTemplate.Item == null) {
                        _refreshLayout = true;
                    }

                    // Assign new item to display template
                    itemTemplate.Item = itemToPresent;
                } else {
                    // Unchanged items still refresh every tick, so that affordability colours
                    // follow the player's gem count and level.
                    itemTemplate.OnRefreshState();
                }
            }

            // Refresh layout
            if (_refreshLayout) {
                // The flag is cleared before RefreshLayout runs, so a layout that throws is not
                // retried every tick.
                _refreshLayout = false;
                this.RefreshLayout();
            }
        }

        private void RefreshLayout() {
            // Layout items
            float y = 0;
            foreach (StoreItemTemplate itemTemplate in _entryInstances) {
                if (itemTemplate == null) {
                    continue;
                }

                if (itemTemplate.Item != null) {
                    // Activate item display and space it in the vertical axis
                    Transform templateTransform = itemTemplate.transform;
                    // The y value grows more negative as it goes, stacking entries downward from
                    // the generator's origin.
                    templateTransform.localPosition = new Vector3(0f, y);

                    itemTemplate.gameObject.SetActive(true);

                    // Bounds are measured after activation. An inactive template would measure
                    // wrongly.
                    Bounds itemDisplayBounds = NGUIMath.CalculateRelativeWidgetBounds(templateTransform);
                    y -= (itemDisplayBounds.size.y + this.Spacing);
                } else {
                    // Deactivate item display (it has been maxed)
                    itemTemplate.gameObject.SetActive(false);
                }
            }

            // Resize window height to match contents
            UIWidget widget = this.GetComponent<UIWidget>();
            // The height is the total stacked height plus the trailing space. Example: two
            // 100-high items with spacing 4 give y = -208, and a trailing space of 10 makes the
            // height 218.
            widget.height = Mathf.RoundToInt(-y + this.TrailingSpace);

            // Update scrollbars based on contents
            UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(this.gameObject);
            if (scrollView != null) {
                scrollView.UpdateScrollbars(true);
            }
        }
    }
}
