/*
 * Starts the Unibill billing library once per run and exposes whether it is ready. AutoInit
 * creates a single utility object that carries this component. Enabling that component subscribes
 * to the ready and purchase-complete events and then initialises the library. A completed purchase
 * makes the current player, if there is one, resync its gem balance from the biller.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("")]
    public sealed class UnibillInitializer : MonoBehaviour
    {
        private static UnibillInitializer s_Instance;

        public static bool IsReady { get; private set; }

        public static bool IsIapAvailableForPlatform
        {
            get
            {
                // The editor always reports in-app purchases as available; otherwise only Android,
                // iPhone and Windows Phone 8 players do.
                if (Application.isEditor)
                    return true;

                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.WP8Player:
                        return true;
                }

                return false;
            }
        }

        public static void AutoInit()
        {
            // Only the first call creates the object; later calls return without effect.
            if (s_Instance == null)
            {
                var gameObject = AnarchyGameUtility.CreateUtilityObject("Init Unibill", true);

                s_Instance = gameObject.AddComponent<UnibillInitializer>();
            }
        }

        void OnEnable()
        {
			// The handlers are attached before Initialise, so events raised during that call are
			// received.
			Unibiller.onBillerReady += OnUnibiller_BillerReady;
			Unibiller.onPurchaseComplete += OnUnibiller_PurchaseComplete;
			Unibiller.Initialise();
        }

        void OnUnibiller_BillerReady(UnibillState result)
        {
            IsReady = true;
        }

        void OnUnibiller_PurchaseComplete(PurchasableItem item)
        {
            if (Player.Current != null)
            {
                Player.Current.SyncGemBalanceFromUnibiller();
            }
        }
    }
}
