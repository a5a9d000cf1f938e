/*
 * Destroys its GameObject when enabled unless in-app purchases are available on this platform and
 * also allowed by the game configuration.
 */
using UnityEngine;

namespace AntWar
{
[AddComponentMenu("AntWar/Filter/For IAP")]
public class FilterForIap : MonoBehaviour
{
    private void OnEnable() {
        if ( ! UnibillInitializer.IsIapAvailableForPlatform) {
            Destroy(gameObject);
        }
        else if ( ! Game.Configuration.allowInAppPurchases) {
            Destroy(gameObject);
        }
    }
}
}
