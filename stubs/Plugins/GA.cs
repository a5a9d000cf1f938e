// Stand-in for the analytics plug-in (GA): each event is logged.
using UnityEngine;

public static class GA
{
    public static class API
    {
        public static class Design
        {
            /// <summary>
            /// Only logs here, while the real plug-in sends events to its servers.
            /// </summary>
            public static void NewEvent(string eventName) => Debug.Log("GA design event: " + eventName);
        }

        public static class Business
        {
            public static void NewEvent(string eventName, string currency, int amount) =>
                Debug.Log(string.Format("GA business event: {0} ({1} {2})", eventName, amount, currency));
        }
    }
}
