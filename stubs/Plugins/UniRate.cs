// Stand-in for the rating plug-in (UniRate): counts the logged events; no rating prompt is shown.
using UnityEngine;

public class UniRate
{
    static UniRate s_Instance;

    public static UniRate Instance => s_Instance ?? (s_Instance = new UniRate());

    public int eventCount { get; private set; }

    public void LogEvent(bool canPromptForRating)
    {
        eventCount++;
        Debug.Log(string.Format("UniRate event {0} (prompt allowed: {1})", eventCount, canPromptForRating));
    }
}
