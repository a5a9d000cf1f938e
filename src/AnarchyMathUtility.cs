using UnityEngine;

public static class AnarchyMathUtility
{
    const float Tolerance = 0.0001f;
    /// <summary>
    /// Clamps to 0..1; a value within a small tolerance of either end becomes exactly that end.
    /// </summary>
    public static float ClampApprox01(float value)
    {
        value = Mathf.Clamp01(value);
        return value < Tolerance ? 0f : value > 1f - Tolerance ? 1f : value;
    }
    public static float FahrenheitToCelsius(float fahrenheit) => (fahrenheit - 32f) * 5f / 9f;
}
