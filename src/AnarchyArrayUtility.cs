using System;

public static class AnarchyArrayUtility
{
    public static readonly float[] EmptyFloatArray = new float[0];
    /// <summary>
    /// Keeps the items that fit; new slots hold the default value. A null array counts as empty.
    /// </summary>
    public static void Resize<T>(ref T[] array, int newSize) => Array.Resize(ref array, newSize);
}
