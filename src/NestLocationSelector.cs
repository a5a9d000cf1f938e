using System.Collections.Generic;
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Nest Location Selector")]
    public class NestLocationSelector : MonoBehaviour
    {
        private Transform _currentLocationIndicator;

        private Dictionary<string,NestLocationButton> _locationButtonMap;

        [SerializeField]
        private GameObject _popupRoot;

        [SerializeField]
        private UILabel _popupTitleLabel;

        [SerializeField]
        private UILabel _popupMessageLabel;

        [SerializeField]
        private UISprite _popupFreePassIcon;

        [SerializeField]
        private UISprite _popupGemCostIcon;

        [SerializeField]
        private UILabel _popupGemCostLabel;

        [SerializeField]
        private UILabel _popupRequiredLevelLabel;

        [SerializeField]
        private AcceptNestLocationTickButton _popupAcceptButton;

        private void Awake()
        {
            // Buttons reach the selector through this static Instance. A second selector's Awake
            // would replace it.
            Instance = this;

            _currentLocationIndicator = transform.Find("Current Location Indicator");

            _locationButtonMap = new Dictionary<string, NestLocationButton>();
            // This finds only active children. If two buttons share a location name, the last one
            // found is kept.
            foreach (NestLocationButton button in transform.GetComponentsInChildren<NestLocationButton>())
            {
                _locationButtonMap[button.locationName] = button;
            }
        }

        private void OnEnable()
        {
            RefreshLocationButtonStates();
        }

        public void RefreshLocationButtonStates()
        {
            // With no current location, the marker is hidden and the button tints are not
            // refreshed.
            bool visible = Game.Current.Location != null;
            _currentLocationIndicator.gameObject.SetActive(visible);

            if (!visible)
            {
                return;
            }

            string locationName = Game.Current.Location.Name;
            // The game's location name must be a key in the map, or the dictionary indexer throws.
            _currentLocationIndicator.position = _locationButtonMap[locationName].transform.position;

            foreach (var button in _locationButtonMap.Values)
            {
                button.RefreshState();
            }
        }

        public static NestLocationSelector Instance
        {
            get;
            private set;
        }

        public void ShowLocationPopupFrame(string locationName)
        {
            AntSystemModel model = Game.Model;
            LocationRecord location = model.Locations.Lookup(locationName);
            // RequiredLevel is used as a key into the level table, and the popup shows that
            // record's LevelNumber.
            LevelRecord level = model.Levels.Lookup(location.RequiredLevel);

            CanMoveNestResult rule = Player.Current.CanMoveNestTo(locationName);

            // Fill in UI
            string title = rule == CanMoveNestResult.Yes ? "Map.MoveNestTitle" : "Map.NestTitle";
            // The title key chosen above depends on whether the move is allowed. Either format
            // receives the location's display name.
            _popupTitleLabel.text = string.Format(Localization.Localize(title), location.DisplayName);
            _popupMessageLabel.text = location.Description;
            _popupRequiredLevelLabel.text = level.LevelNumber.ToString();

            // When the purchase count is 1, the cost shows as a free-pass icon. Otherwise the gem
            // icon and the gem cost label are shown.
            if (Unibiller.GetPurchaseCount("com.selmerex.antwar.passport") == 1)
            {
                _popupFreePassIcon.gameObject.SetActive(true);
                _popupGemCostIcon.gameObject.SetActive(false);
                _popupGemCostLabel.gameObject.SetActive(false);
            }
            else
            {
                _popupGemCostLabel.text = location.GemCost.ToString();
                _popupFreePassIcon.gameObject.SetActive(false);
                _popupGemCostIcon.gameObject.SetActive(true);
                _popupGemCostLabel.gameObject.SetActive(true);
            }

            if (rule == CanMoveNestResult.Yes)
            {
                // The accept button gets the record before it is shown. It is hidden for any
                // result other than Yes, so it only appears for a move judged possible.
                _popupAcceptButton.location = location;
                _popupAcceptButton.gameObject.SetActive(true);
            }
            else
            {
                _popupAcceptButton.gameObject.SetActive(false);
            }
            _popupRoot.SetActive(true);
        }

        public void HideLocationPopupFrame()
        {
            _popupRoot.SetActive(false);
            // Closing the popup also refreshes the marker and tints so they match the player's
            // state after any move.
            RefreshLocationButtonStates();
        }
    }
}
