/*
 * Adds a message string to the reflection-based VariableModifier it extends.
 */
using System;

namespace AntWar.Model
{
    [Serializable]
    public sealed class LevelUpModifier : VariableModifier
    {
        public string message;
    }
}
