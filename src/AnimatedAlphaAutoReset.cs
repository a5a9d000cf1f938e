using UnityEngine;

namespace AntWar {
    /// <summary>
    /// Animates the alpha (opacity) of a widget or panel when active, and reset to entry state upon exit.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Animated Alpha (Auto Reset)")]
    public class AnimatedAlphaAutoReset : MonoBehaviour {
        /// <summary>
        /// The starting alpha.
        /// </summary>
        public float startAlpha = 1f;

        /// <summary>
        /// The finishing alpha.
        /// </summary>
        public float finishAlpha = 1f;

        /// <summary>
        /// The duration of the timer.
        /// </summary>
        public float duration = 0.2f;

        private UIWidget _widget;
        private UIPanel _panel;
        private bool _hasInit;
        private float _elapsed;

        private void OnEnable() {
            // Components are looked up once, on the first enable.
            if (!_hasInit) {
                _hasInit = true;
                _widget = this.GetComponent<UIWidget>();
                _panel = this.GetComponent<UIPanel>();
            }

            // Setup initial state
            _elapsed = 0;
            // Alpha resets to the start value on every enable, so the fade replays each time the
            // object is shown.
            this.SetAlpha(this.startAlpha);
        }

        private void Update() {
            // Advance timer
            this._elapsed = Mathf.Min(this.duration, this._elapsed + Time.deltaTime);

            // determine blend progress percent
            float progress = this._elapsed / this.duration;

            // calculate alpha beteen start and finish based on progress
            float alphaRange = this.finishAlpha - this.startAlpha;
            // Example: start 0, finish 1, 0.1s elapsed of 0.2s gives alpha 0.5.
            this.SetAlpha(this.startAlpha + alphaRange*progress);
        }

        private void SetAlpha(float value) {
            if (this._widget != null) {
                this._widget.alpha = value;
            }

            if (this._panel != null) {
                this._panel.alpha = value;
            }
        }
    }
}
