/*
 * Holds one Modifier per resource and applies all six to a ResourceMetrics in a single pass,
 * overwriting each resource with its result.
 */
using System;
using UnityEngine;

namespace AntWar.Model
{
    /// <summary>
    /// Come up with different events by allowing them to modify resource values.
    /// Value modifications, can be numerical (+2 food) or percentage based (food +40%).
    /// </summary>
    [Serializable]
    public sealed class ResourceModifiers
    {
        public Modifier food;
        public Modifier nest;
        public Modifier population;
        public Modifier offence;
        public Modifier defence;
        public Modifier gems;

        /// <summary>
        /// Each modifier is created here, so no field is null after construction.
        /// </summary>
        public ResourceModifiers()
        {
            food = new Modifier();
            nest = new Modifier();
            population = new Modifier();
            offence = new Modifier();
            defence = new Modifier();
            gems = new Modifier();
        }

        public void ApplyToResources(ResourceMetrics resources)
        {
            // Every result is floored at 0. For example, food of 10 with a Percentage value of
            // -1.5 becomes 10 - 15 = -5, which is stored as 0.
            resources.Food = Mathf.Max(0, food.ApplyModifierRound(resources.Food));
            resources.NestSize = Mathf.Max(0, nest.ApplyModifierRound(resources.NestSize));
            resources.Population = Mathf.Max(0, population.ApplyModifierRound(resources.Population));
            // Offence and defence keep the unrounded result of ApplyModifier, while the other
            // resources go through ApplyModifierRound.
            resources.Offence = Mathf.Max(0, offence.ApplyModifier(resources.Offence));
            resources.Defence = Mathf.Max(0, defence.ApplyModifier(resources.Defence));
            resources.Gems = Mathf.Max(0, gems.ApplyModifierRound(resources.Gems));
        }
    }
}
