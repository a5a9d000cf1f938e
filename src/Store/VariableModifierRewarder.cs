using System.Collections.Generic;
using UnityEngine;
using Model = AntWar.Model;

namespace AntWar.Store {
    /// <summary>
    /// Invokes a collection of variable modifiers when the containing game object is purchased by the player.
    /// </summary>
    [AddComponentMenu("AntWar/Store/Variable Modifier Rewarder")]
    public class VariableModifierRewarder : StoreItemRewarder {
        /// <summary>
        /// Gets or sets the variable modifiers that will be executed when this store item is purchased.
        /// </summary>
        [SerializeField]
        private List<Model.VariableModifier> _variableModifiers = new List<Model.VariableModifier>();

        /// <summary>
        /// Called when the store item is to be purchased by the player. Use this method to reward the player with their chosen item.
        /// </summary>
        public override void Reward() {
            // Execute variable modifiers
            foreach (Model.VariableModifier variableModifier in _variableModifiers) {
                // Modifiers run in list order. An empty list rewards nothing.
                variableModifier.Execute();
            }
        }
    }
}
