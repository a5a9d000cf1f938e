/*
 * Changes a named field or property on the current player, the player's resources or the player's
 * bonus resources, using reflection. Execute picks the context object and looks up the member by
 * name, trying fields before properties. It converts the member's value to double, passes it
 * through ApplyModifierToValue and converts the result back to the member's own type. A modifier
 * value near zero makes Execute do nothing. An unknown context or name is logged rather than
 * thrown.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace AntWar.Model
{
    /// <summary>
    /// A variable modifier can modify a variable of a pre-determined Context.
    /// </summary>
    [Serializable]
    public class VariableModifier
    {
        public VariableContext variableContext;
        public string variableName;
        public Modifier modifier;
        public VariableOperation operation;

        public VariableModifier()
        {
            this.modifier = new Modifier();
        }

        /// <summary>
        /// Both the Variable context and any unlisted context yield null, which Execute logs as an
        /// unknown context.
        /// </summary>
        private object GetContextObject()
        {
            switch (variableContext)
            {
                case VariableContext.Player:
                    return Player.Current;

                case VariableContext.Resources:
                    return Player.Current.Resources;

                case VariableContext.BonusResources:
                    return Player.Current.BonusResources;

                case VariableContext.Variable:
                    return null; // currently not supported
                default:
                    return null;
            }
        }

        private double ApplyModifierToValue(double value)
        {
            // Numeric uses the value as given. Any other type treats it as a fraction of the
            // current value. For example, 0.5 on 40 gives 20, after which Increment returns 60,
            // Assign 20, Multiply 800 and Divide 2.
            double modifierValue = (modifier.type == ValueType.Numeric)
                ? modifier.value : (modifier.value * value);

            switch (operation)
            {
                case VariableOperation.Assign:
                    return modifierValue;

                case VariableOperation.Increment:
                    return value + modifierValue;

                case VariableOperation.Multiply:
                    return value * modifierValue;

                case VariableOperation.Divide:
                    // Execute returns early on a zero modifier value, but a percentage of a zero
                    // value is zero too; dividing zero leaves it as it is.
                    return modifierValue != 0 ? value / modifierValue : value;
                default:
                    Debug.LogError(string.Format("Unsupported variable operation '{0}'.", operation));
                    return value;
            }
        }

        public void Execute()
        {
            // Mathf.Approximately also catches values very close to zero, so an Assign of 0 leaves
            // the variable unchanged as well.
            if (modifier == null || Mathf.Approximately(modifier.value, 0))
            {
                return;
            }

            object context = GetContextObject();
            if (context == null)
            {
                Debug.LogError(string.Format("Cannot apply variable modifier. Unknown context '{0}'.", variableContext));
                return;
            }

            Type contextType = context.GetType();
            // Lookup by name alone is case-sensitive and only finds public members.
            FieldInfo field = contextType.GetField(variableName);
            if (field != null)
            {
                // The value must convert to double through Convert.ChangeType: an int of 7 becomes
                // 7.0, and a type that cannot convert throws.
                double fieldValue = (double)Convert.ChangeType(field.GetValue(context), typeof(double));
                double newFieldValue = ApplyModifierToValue(fieldValue);
                // The member is written only when the result differs from the current value.
                if (newFieldValue != fieldValue)
                {
                    // Converting back to an integer type rounds to the nearest even number on a
                    // tie, so 2.5 is stored as 2 and 3.5 as 4.
                    field.SetValue(context, Convert.ChangeType(newFieldValue, field.FieldType));
                }
            }
            else
            {
                PropertyInfo property = contextType.GetProperty(variableName);
                if (property != null)
                {
                    double propertyValue = (double)Convert.ChangeType(property.GetValue(context, null), typeof(double));
                    double newPropertyValue = ApplyModifierToValue(propertyValue);
                    if (newPropertyValue != propertyValue)
                    {
                        // The property needs a public setter, because PropertyInfo.SetValue throws
                        // on a read-only property.
                        property.SetValue(context, Convert.ChangeType(newPropertyValue, property.PropertyType), null);
                    }
                }
                else
                {
                    Debug.LogError(string.Format("Cannot apply variable modifier. Unknown variable '{0}'.", variableName));
                    return;
                }
            }
        }
    }
}
