/*
 * A button that flips the global audio mute when pressed and shows the sprite and localized
 * caption that match the current state.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Toggle Audio Button")]
    public class ToggleAudioButton : MonoBehaviour
    {
        [SerializeField]
        private UILabel _captionLabel;

        [SerializeField]
        private string _audioOnLocalizedKey;

        [SerializeField]
        private string _audioOnSpriteName;

        [SerializeField]
        private string _audioOffLocalizedKey;

        [SerializeField]
        private string _audioOffSpriteName;

        /// <summary>
        /// Resyncs on enable, since the mute flag may have changed elsewhere while the button was
        /// hidden.
        /// </summary>
        private void OnEnable()
        {
            UpdateVisualState();
        }

        private void OnPress(bool pressed)
        {
            // Acts on press-down only and ignores the release call, so one press toggles once.
            if (pressed)
            {
                AnarchyAudioUtility.GlobalMute = !AnarchyAudioUtility.GlobalMute;
                UpdateVisualState();
            }
        }

        private void UpdateVisualState()
        {
            // Needs a UISprite on the same GameObject; the inspector strings choose the sprite and
            // the caption key.
            UISprite sprite = base.GetComponent<UISprite>();
            sprite.spriteName = AnarchyAudioUtility.GlobalMute ? _audioOffSpriteName : _audioOnSpriteName;
            _captionLabel.text = Localization.Localize(AnarchyAudioUtility.GlobalMute ? _audioOffLocalizedKey : _audioOnLocalizedKey);
        }
    }
}
