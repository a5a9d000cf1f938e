using UnityEngine;

namespace AntWar {
    /// <summary>
    /// Defines a MonoBehaviour that controls the root GUI object in the play scene.
    /// </summary>
    /// <remarks>Use the GameGUI component to communicate with the rest of the game the state of the UI on the screen.</remarks>
    [AddComponentMenu("AntWar/UI/Play GUI Root")]
    public sealed class AntGUI : MonoBehaviour {
        /// <summary>
        /// The active screen.
        /// </summary>
        private AntScreen _activeScreen;

        [SerializeField]
        private ColonyScreen _colonyScreen;

        [SerializeField]
        private SimulateDayScreen _simulateDayScreen;

        [SerializeField]
        private LevelUpScreen _levelUpScreen;

        [SerializeField]
        private BattleScreen _battleScreen;

        [SerializeField]
        private BattleVictoryScreen _battleVictoryScreen;

        [SerializeField]
        private BattleRetreatScreen _battleRetreatScreen;

        [SerializeField]
        private YouWinScreen _youWinScreen;

        [SerializeField]
        private GameObject _howToPlayTabButton;

        [SerializeField]
        private ResourcePanelUpdater _resourcesPanel;

        [SerializeField]
        private GameObject _messagePopupRoot;

        [SerializeField]
        private UILabel _messagePopupTitle;

        [SerializeField]
        private UILabel _messagePopupText;

        [SerializeField]
        private UILabel _messagePopupFullText;

        /// <summary>
        /// Gets the colony colony screen window panel.
        /// </summary>
        public ColonyScreen ColonyScreen {
            get { return this._colonyScreen; }
        }

        /// <summary>
        /// Gets the simulation day window panel.
        /// </summary>
        public SimulateDayScreen SimulateDayScreen {
            get { return this._simulateDayScreen; }
        }

        /// <summary>
        /// Gets the level up window panel.
        /// </summary>
        public LevelUpScreen LevelUpScreen {
            get { return this._levelUpScreen; }
        }

        /// <summary>
        /// Gets the battle window panel.
        /// </summary>
        public BattleScreen BattleScreen {
            get { return this._battleScreen; }
        }

        /// <summary>
        /// Gets the battle victory window panel.
        /// </summary>
        public BattleVictoryScreen BattleVictoryScreen {
            get { return this._battleVictoryScreen; }
        }

        /// <summary>
        /// Gets the battle retreat window panel.
        /// </summary>
        public BattleRetreatScreen BattleRetreatScreen {
            get { return this._battleRetreatScreen; }
        }

        /// <summary>
        /// Gets the you win window panel.
        /// </summary>
        public YouWinScreen YouWinScreen {
            get { return this._youWinScreen; }
        }

        /// <summary>
        /// Gets or sets the active screen.
        /// </summary>
        public AntScreen ActiveScreen {
            get { return _activeScreen; }
            set {
                if (value == _activeScreen) {
                    return;
                }

                this.UpdateActiveScreen(value);
            }
        }

        /// <summary>
        /// Screen activation is driven entirely by the enum value, so exactly one screen object is
        /// active. The value Other deactivates all of them.
        /// </summary>
        private void UpdateActiveScreen(AntScreen screen) {
            this._activeScreen = screen;

            bool isBattle = screen == AntScreen.Battle ||
                screen == AntScreen.BattleVictory ||
                screen == AntScreen.BattleRetreat;

            // Location content shows only during the day simulation and the three battle screens.
            if (LocationContentContainer.Current != null) {
                LocationContentContainer.Current.SetActive(
                    screen == AntScreen.SimulateDay ||
                    isBattle
                );
            }

            this._colonyScreen.gameObject.SetActive(screen == AntScreen.Colony);
            this._simulateDayScreen.gameObject.SetActive(screen == AntScreen.SimulateDay);
            this._levelUpScreen.gameObject.SetActive(screen == AntScreen.LevelUp);
            this._battleScreen.gameObject.SetActive(screen == AntScreen.Battle);
            this._battleVictoryScreen.gameObject.SetActive(screen == AntScreen.BattleVictory);
            this._battleRetreatScreen.gameObject.SetActive(screen == AntScreen.BattleRetreat);
            this._youWinScreen.gameObject.SetActive(screen == AntScreen.YouWin);

            // The resource panel stays hidden on the level-up and win screens.
            this._resourcesPanel.gameObject.SetActive(screen == AntScreen.Colony ||
                screen == AntScreen.SimulateDay ||
                isBattle);

            this._howToPlayTabButton.SetActive(screen == AntScreen.Colony);
        }

        /// <summary>
        /// The title and body labels are shown together and the full-text label is hidden. The
        /// one-argument overload does the opposite.
        /// </summary>
        public void ShowMessagePopup(string title, string message) {
            this._messagePopupTitle.text = title;
            this._messagePopupText.text = message;

            this._messagePopupTitle.gameObject.SetActive(true);
            this._messagePopupText.gameObject.SetActive(true);
            this._messagePopupFullText.gameObject.SetActive(false);

            this._messagePopupRoot.SetActive(true);
        }

        public void ShowMessagePopup(string message) {
            this._messagePopupFullText.text = message;

            this._messagePopupTitle.gameObject.SetActive(false);
            this._messagePopupText.gameObject.SetActive(false);
            this._messagePopupFullText.gameObject.SetActive(true);

            this._messagePopupRoot.SetActive(true);
        }

        public void HideMessagePopup() {
            this._messagePopupRoot.SetActive(false);
        }

        private void OnEnable() {
            // This registers itself on every enable, so the most recently enabled AntGUI becomes
            // Game.GUI.
            Game.GUI = this;
        }

        private void Start() {
            // Calling UpdateActiveScreen directly bypasses the equality check in ActiveScreen, so
            // the initial screen is applied even when it matches the field's current value.
            this.UpdateActiveScreen(AntScreen.Colony);
        }

        /// <summary>
        /// Represents the various screens that may be active on the play GUI.
        /// </summary>
        public enum AntScreen {
            Other,

            Colony,

            SimulateDay,

            LevelUp,

            Battle,

            BattleVictory,

            BattleRetreat,

            YouWin,
        }
    }
}
