/*
 * Helpers built on Unity's random generator that pick random signs and shift numbers up or down by
 * a bounded random amount.
 */
using UnityEngine;

public static class AnarchyRandomUtility
{
    public static bool RandomBool() => Random.Range(0, 2) == 1;
    public static int RandomSign() => RandomBool() ? 1 : -1;
    /// <summary>
    /// Integer Range excludes its maximum, so the plus one lets the offset reach delta itself.
    /// </summary>
    public static int RandomDelta(int value, int delta) => value + Random.Range(0, delta + 1) * RandomSign();
    public static float RandomDelta(float value, float delta) => value + Random.Range(0.0f, delta) * RandomSign();
    public static float ApproximateValue(float value, float accuracy)
    {
        accuracy = Mathf.Clamp01(accuracy);
        if (Mathf.Approximately(accuracy, 1.0f))
            return value;
        var random = Random.Range(0.0f, 1.0f - accuracy);
        // With value 10 and accuracy 0.8 the offset is at most 20 percent, so the result falls
        // between 8 and 12.
        return value + RandomSign() * value * random;
    }
}
