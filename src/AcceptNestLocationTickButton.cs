/*
 * Confirms a nest move from the location popup. On press it rechecks that the player may move,
 * charges the location's gem cost unless a specific purchase is recorded, records an analytics
 * event, loads the location's scene, and then closes the popup.
 */
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Accept Nest Location Tick Button")]
    public class AcceptNestLocationTickButton : MonoBehaviour
    {
        /// <summary>
        /// NestLocationSelector sets this before showing the popup for a location the player may
        /// move to.
        /// </summary>
        [System.NonSerialized]
        [HideInInspector]
        public LocationRecord location;

        private void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                Player player = Player.Current;

                // The rule is checked again here, so a press can no longer move the nest once the
                // player's state has changed since the popup opened.
                if (player.CanMoveNestTo(location.Name) == CanMoveNestResult.Yes)
                {
                    if (Unibiller.GetPurchaseCount("com.selmerex.antwar.passport") == 0)
                    {
                        player.SpendGems(location.GemCost);
                    }
                    GA.API.Design.NewEvent("Game:Map:" + location.Name);
                    Game.Current.LoadLocationScene(location.Name);
                }
                else
                {
                    Debug.LogWarning("Player attempted to accept move to new location, but this was not possible.");
                }


                // The popup closes on every press, whether or not the move was allowed.
                NestLocationSelector.Instance.HideLocationPopupFrame();
            }
        }
    }
}
