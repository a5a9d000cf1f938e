/*
 * Changes a number either by a fixed amount or by a fraction of the number itself, depending on
 * type.
 */
using System;
using UnityEngine;

namespace AntWar.Model
{
    [Serializable]
    public sealed class Modifier
    {
        public ValueType type;
        public float value;

        public Modifier() { }
        public Modifier(ValueType type, float value)
        {
            this.type = type;
            this.value = value;
        }

        public float ApplyModifier(float input)
        {
            switch (this.type)
            {
                case (ValueType.Numeric):

                    input += value;
                    break;

                case (ValueType.Percentage):

                    // The value is a fraction: 0.4 applied to 50 gives 50 + 20 = 70. Any type
                    // other than the two handled cases returns the input unchanged.
                    input += (value * input);
                    break;
            }
            return input;
        }

        public int ApplyModifierRound(int input)
        {
            // For example, 7 with a Numeric value of 1.75 becomes 8.75, which rounds to 9.
            return Mathf.RoundToInt(ApplyModifier(input));
        }
    }
}
