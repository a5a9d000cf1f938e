using System.Linq;
using UnityEngine;

namespace AntWar {
    /// <summary>
    /// Defines a collection of atlas pages, used to aggregate the various atlas pages needed to render complex scenes.
    /// </summary>
    [System.Serializable]
    public sealed class AtlasPageCollection {
        [SerializeField]
        private UIAtlas[] _pages;

        /// <summary>
        /// Gets the number of atlas pages contained within the collection.
        /// </summary>
        public int Count {
            // This throws when no pages have been assigned.
            get { return this._pages.Length; }
        }

        /// <summary>
        /// Gets a page from within the collection.
        /// </summary>
        /// <param name="index">The index of the page whose reference is to be returned.</param>
        /// <returns>An atlas page reference.</returns>
        public UIAtlas this[int index] {
            get { return _pages[index]; }
        }

        /// <summary>
        /// Locates an atlas page owning a sprite with the given name.
        /// </summary>
        /// <param name="spriteName">The name of the sprite whose atlas will be returned.</param>
        /// <returns>A UIAtlas reference, otherwise null if not atlas can be found.</returns>
        public UIAtlas LookupBySprite(string spriteName) {
            // Pages are searched in order, so if several pages contain the same sprite name, the
            // first one wins.
            for (int index = 0; index < _pages.Length; index++) {
                if (_pages[index].GetSprite(spriteName) != null) {
                    return _pages[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Locates the proper atlas for the given sprite and assigns it to the given UISprite.
        /// </summary>
        /// <param name="sprite">The sprite component to assign the atlas and sprite's new state.</param>
        /// <param name="spriteName">The name of the sprite.</param>
        public void SetSprite(UISprite sprite, string spriteName) {
            UIAtlas atlas = this.LookupBySprite(spriteName);
            if (atlas == null) {
                Debug.LogError(string.Format("Was unable to locate atlas for sprite '{0}'.", spriteName));
                // On failure the sprite keeps its previous atlas and name.
                return;
            }

            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            sprite.MakePixelPerfect();
        }
    }
}
