using UnityEngine;

namespace AntWar {
    /// <summary>
    /// Defines the functionality of the panel presented by the game when the player chooses to retreat in battle.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Battle/Retreat Controller")]
    public class BattleRetreatScreen : MonoBehaviour {
        [SerializeField]
        private AudioClip retreatSound;

        [SerializeField]
        private FeedbackScroller _feedback;

        public FeedbackScroller Feedback {
            get { return _feedback; }
        }

        /// <summary>
        /// Sound and analytics fire on every enable, which means each time the retreat screen is
        /// shown.
        /// </summary>
        private void OnEnable() {
            AnarchyAudioUtility.PlaySound(this.retreatSound);

            // Report screen load to analytics
            GA.API.Design.NewEvent("Game:Battle:Screen:Retreat");
        }
    }
}
