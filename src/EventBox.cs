/*
 * Caches the sprite and label on the children named "Icon" and "Label" in Awake so they can be
 * filled without repeated lookups. Both children must exist.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Event Box")]
    public sealed class EventBox : MonoBehaviour
    {
        private UISprite _iconSprite;
        private UILabel _label;

        public UISprite IconSprite { get { return _iconSprite; } }
        public UILabel Label { get { return _label; } }

        private void Awake()
        {
            Transform root = transform;
            _iconSprite = root.FindChild("Icon").GetComponent<UISprite>();
            _label = root.FindChild("Label").GetComponent<UILabel>();
        }
    }
}
