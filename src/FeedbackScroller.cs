/*
 * Collects log messages into one newline-separated label text behind a colour prefix, and scrolls
 * to the end after each message. Clear builds the prefix on its first call, so messages logged
 * before any Clear carry no prefix.
 */
using System.Text;
using UnityEngine;

namespace AntWar {
    [System.Serializable]
    public sealed class FeedbackScroller
    {
        private StringBuilder _logBuilder;

        [SerializeField]
        private UILabel _feedbackLabel;

        [SerializeField]
        private UIScrollView _feedbackScroller;

        [System.NonSerialized]
        private string _clearFeedbackText;

        private StringBuilder LogBuilder
        {
            get
            {
                if (_logBuilder == null)
                {
                    _logBuilder = new StringBuilder();
                }

                return _logBuilder;
            }
        }

        public void Clear()
        {
            // The label colour is read only once and the label is then set to white, so the tint
            // comes only from the prefix. A second read would find white.
            if (_clearFeedbackText == null)
            {
                // Set individual colors to convert RGBA to ARGB which we need for NGUI.
                Color color = _feedbackLabel.color;
                color.a = color.b;
                color.b = color.g;
                color.g = color.r;
                color.r = 0;
                _clearFeedbackText = "[" + NGUIMath.DecimalToHex(NGUIMath.ColorToInt(color)) + "]";

                _feedbackLabel.color = Color.white;
            }

            LogBuilder.Length = 0;
            LogBuilder.Append(_clearFeedbackText);
            _feedbackLabel.text = string.Empty;
        }

        public void Log(string message)
        {
            // Each message goes on its own line, with no leading newline after the colour prefix.
            if (LogBuilder.Length > (_clearFeedbackText ?? string.Empty).Length)
            {
                LogBuilder.Append('\n');
            }

            LogBuilder.Append(message);
            _feedbackLabel.text = LogBuilder.ToString();

            if (_feedbackScroller != null && _feedbackScroller.IsReady)
            {
                _feedbackScroller.UpdateScrollbars(true);
                // Refreshing the scrollbars and then setting the vertical drag amount to 1 keeps
                // the newest line in view.
                _feedbackScroller.SetDragAmount(0, 1, false);
            }
        }
    }
}
