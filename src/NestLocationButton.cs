/*
 * One map button per nest location. Pressing it opens the shared location popup for its
 * locationName. RefreshState tints it white when the player is already there or may move there,
 * and a dimmed purple otherwise.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Nest Location Button")]
    public class NestLocationButton : MonoBehaviour
    {
        public string locationName;

        private UISprite _sprite;

        private void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                NestLocationSelector.Instance.ShowLocationPopupFrame(locationName);
            }
        }

        public void RefreshState()
        {

            // Get the button sprite
            if(_sprite == null)
            {
                // The sprite is looked up on the first refresh and cached for later calls.
                _sprite = GetComponent<UISprite>();
            }

            switch (Player.Current.CanMoveNestTo(locationName))
            {
                case CanMoveNestResult.Yes:
                case CanMoveNestResult.AlreadyThere:
                    _sprite.color = Color.white;
                    break;
                default:
                    // Purple color
                    _sprite.color = new Color32(80, 80, 150, 215);
                    break;
            }
        }
    }
}
