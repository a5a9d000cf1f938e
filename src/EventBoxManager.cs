/*
 * Fills a fixed pool of child event boxes in order, one box per logged event, and registers itself
 * as the singleton for logging. Clear hides every box and starts again from the first.
 */
using System;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Event Box Manager")]
    public sealed class EventBoxManager : MonoBehaviour
    {
        [SerializeField]
        private AtlasPageCollection _eventIcons;

        public static EventBoxManager Instance { get; private set; }
        public EventBox[] EventBoxes { get; private set; }
        public AtlasPageCollection EventIcons { get { return _eventIcons; } }
        public int LoggedEventCount { get; private set; }

        private void Awake()
        {
            Instance = this;
            // Passing true includes inactive boxes, which Clear leaves deactivated. Sorting by
            // name fixes the fill order, so boxes named 0, 1 and 2 fill in that sequence.
            EventBoxes = GetComponentsInChildren<EventBox>(true);
            Array.Sort(EventBoxes, (a, b) => a.name.CompareTo(b.name));
        }

        public void Clear()
        {
            LoggedEventCount = 0;
            for (int i = 0; i < EventBoxes.Length; ++i )
            {
                EventBoxes[i].gameObject.SetActive(false);
            }
        }

        public void LogEvent(string iconSpriteName, string message)
        {
            // Once every box is in use, further events are dropped with an error until Clear
            // resets the count.
            if (LoggedEventCount >= EventBoxes.Length)
            {
                Debug.LogError("Exceeded maximum number of event boxes!");
                return;
            }

            EventBox eventBox = EventBoxes[LoggedEventCount++];
            eventBox.gameObject.SetActive(true);
            EventIcons.SetSprite(eventBox.IconSprite, iconSpriteName);
            eventBox.Label.text = message;
        }
    }
}
