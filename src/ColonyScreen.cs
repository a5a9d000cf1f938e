/*
 * Controls the colony screen's tabs. Each child ColonyTabContainer and ColonyTabToggle carries a
 * tab value. Selecting a tab activates only the matching containers and checks the matching
 * toggle. Start opens How To Play once, tracked by a saved preference, and Jobs otherwise, then
 * shows the chosen ant type's head sprite and name. Each frame, the Start Day button is shown only
 * when no job share is unallocated.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Controller")]
    public class ColonyScreen : MonoBehaviour
    {
        [SerializeField]
        private GameObject _startDayButton;
        
        [SerializeField]
        [HideInInspector]
        private ColonyTab _selectedTab;

        private ColonyTabToggle[] _tabToggles;

        private ColonyTabContainer[] _tabContainers;

        [SerializeField]
        private UISprite _chosenAntTypeSprite;
        
        [SerializeField]
        private UILabel _chosenAntTypeLabel;

        public ColonyTab SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                // UpdateTabSelection stores the tab before checking the toggle. When that toggle's
                // change handler sets this property again, it returns here instead of re-entering.
                if (value == _selectedTab)
                {
                    return;
                }

                UpdateTabSelection(value);
            }
        }

        public ColonyTabContainer SelectedTabContainer
        {
            get;
            private set;
        }

        private void UpdateTabSelection(ColonyTab tab)
        {
            _selectedTab = tab;

            foreach (var item in _tabContainers)
            {
                if (item.tab == tab)
                {
                    SelectedTabContainer = item;
                }

                // Other tabs' containers are deactivated in the same pass. If no container
                // matches, SelectedTabContainer keeps its old value.
                item.gameObject.SetActive(item.tab == tab);
            }

            foreach (var item in _tabToggles)
            {
                if (item.tab == tab)
                {
                    item.GetComponent<UIToggle>().value = true;
                }
            }
        }

        private void Start()
        {
            // Passing true also finds inactive children, which is needed because hidden tab
            // containers are inactive.
            _tabToggles = transform.GetComponentsInChildren<ColonyTabToggle>(true);
            _tabContainers = transform.GetComponentsInChildren<ColonyTabContainer>(true);

            if (!AntWarPrefs.GetBool("howToPlayShownOnce", false))
            {
                UpdateTabSelection(ColonyTab.HowToPlay);
                AntWarPrefs.SetBool("howToPlayShownOnce", true);
            }
            else
            {
                UpdateTabSelection(ColonyTab.Jobs);
            }

            SetAntTypeIcon();
        }

        private void Update()
        {
            // This is an exact comparison with 0, so any leftover float fraction keeps the button
            // hidden.
            _startDayButton.SetActive(Player.Current.UnallocatedJobPercentage == 0);
        }

        private void SetAntTypeIcon()
        {
            if (Game.Current == null)
            {
                Debug.LogError("Game has not been initialized.");
                return;
            }

            Transform lastTransform = _chosenAntTypeSprite.transform;
            // The scale is saved before MakePixelPerfect and restored after it, so the sprite
            // change does not alter the icon's transform scale.
            Vector3 lastScale = lastTransform.localScale;

            _chosenAntTypeSprite.spriteName = "head_" + Game.Current.AntType.Name;
            _chosenAntTypeSprite.MakePixelPerfect();
            
            lastTransform.localScale = lastScale;

            _chosenAntTypeLabel.text = Game.Current.AntType.Name;
        }
    }
}
