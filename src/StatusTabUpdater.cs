/*
 * Shows the current player's bonus resources and battle counts on the colony status tab, along
 * with one enemy the player can browse among the battled enemies. Each frame compares player
 * values with cached copies and rewrites a label only when its value differs. The prev and next
 * handlers only move an index; Update then clamps it and redraws the enemy. Enemy ids that have no
 * record in the model are pruned from the player's list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AntWar.Model;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Status Tab Updater")]
    public sealed class StatusTabUpdater : MonoBehaviour
    {
        public UILabel labelBonusFood;
        public UILabel labelBonusNestSize;
        public UILabel labelBonusPopulation;
        public UILabel labelBonusGems;
        public UILabel labelBattleCount;
        public UILabel labelBattleVictoryCount;
        public UILabel labelBattleRetreatCount;
        public UISprite spriteBattledEnemy;
        public UILabel labelBattledEnemy;
        public GameObject prevEnemyButton;
        public GameObject nextEnemyButton;
        public GameObject noBattlesMessage;

        /// <summary>
        /// Caches start at -1, so the first comparison with any non-negative value differs and the
        /// label is written.
        /// </summary>
        private int _bonusFood = -1;
        private int _bonusNestSize = -1;
        private int _bonusPopulation = -1;
        private int _bonusGems = -1;
        private int _battleCount = -1;
        private int _battleVictoryCount = -1;
        private int _battleRetreatCount = -1;
        private int _battledEnemyIndex;
        private int _battledEnemyId = -1;

        void Start()
        {
            Update();
        }

        void Update()
        {
            Player player = Player.Current;
            if (player == null)
            {
                return;
            }

            // Check all properties to see if we even need to do anything.

            if (_bonusFood != player.BonusResources.Food)
            {
                _bonusFood = player.BonusResources.Food;
                labelBonusFood.text = _bonusFood.ToString();
            }

            if (_bonusNestSize != player.BonusResources.NestSize)
            {
                _bonusNestSize = player.BonusResources.NestSize;
                labelBonusNestSize.text = _bonusNestSize.ToString();
            }

            if (_bonusPopulation != player.BonusResources.Population)
            {
                _bonusPopulation = player.BonusResources.Population;
                labelBonusPopulation.text = _bonusPopulation.ToString();
            }

            if (_bonusGems != player.BonusResources.Gems)
            {
                _bonusGems = player.BonusResources.Gems;
                labelBonusGems.text = _bonusGems.ToString();
            }

            if (_battleCount != player.BattleCount)
            {
                _battleCount = player.BattleCount;
                labelBattleCount.text = _battleCount.ToString();
            }

            if (_battleVictoryCount != player.BattleVictoryCount)
            {
                _battleVictoryCount = player.BattleVictoryCount;
                labelBattleVictoryCount.text = _battleVictoryCount.ToString();
            }

            if (_battleRetreatCount != player.BattleRetreatCount)
            {
                _battleRetreatCount = player.BattleRetreatCount;
                labelBattleRetreatCount.text = _battleRetreatCount.ToString();
            }

            UpdateSelectedBattledEnemy();
        }

        public void OnButtonPrevEnemy()
        {
            // Moving before the first entry wraps to the last one. With an empty list the index
            // becomes 0.
            if ((_battledEnemyIndex -= 1) < 0)
            {
                _battledEnemyIndex = Mathf.Max(0, Player.Current.BattledEnemyIds.Count - 1);
            }
        }

        public void OnButtonNextEnemy()
        {
            // Moving past the last entry wraps to the first; with 3 enemies, index 2 becomes 3 and
            // wraps to 0.
            if ((_battledEnemyIndex += 1) >= Player.Current.BattledEnemyIds.Count)
            {
                _battledEnemyIndex = 0;
            }
        }

        private void UpdateSelectedBattledEnemy()
        {
            IList<int> battledEnemyIds = Player.Current.BattledEnemyIds;
            // With an empty list the upper bound is -1, below the lower bound of 0, and
            // Mathf.Clamp returns -1. The empty branch below never reads the index.
            _battledEnemyIndex = Mathf.Clamp(_battledEnemyIndex, 0, battledEnemyIds.Count - 1);

            // With no battles, the enemy sprite, label and arrows are hidden and the message is
            // shown. This runs again every frame.
            if (battledEnemyIds.Count == 0)
            {
                spriteBattledEnemy.gameObject.SetActive(false);
                labelBattledEnemy.gameObject.SetActive(false);
                prevEnemyButton.SetActive(false);
                nextEnemyButton.SetActive(false);
                noBattlesMessage.SetActive(true);
            }
            else
            {
                int selectedEnemyId = battledEnemyIds[_battledEnemyIndex];
                if (_battledEnemyId == selectedEnemyId)
                {
                    return;
                }

                AntSystemModel model = Game.Model;
                EnemyRecord enemy = model.Enemies.TryLookup(battledEnemyIds[_battledEnemyIndex]);
                if (enemy == null)
                {
                    // When the selected id has no record, all missing ids are pruned and the
                    // method runs again on the shorter list. The recursion ends because each pass
                    // removes at least the selected id.
                    RemoveInvalidEnemiesFromState();
                    UpdateSelectedBattledEnemy();
                    return;
                }

                spriteBattledEnemy.gameObject.SetActive(true);
                labelBattledEnemy.gameObject.SetActive(true);
                Game.GUI.BattleScreen.EnemyIcons.SetSprite(spriteBattledEnemy, enemy.spriteName);
                labelBattledEnemy.text = enemy.Name;
                prevEnemyButton.SetActive(true);
                nextEnemyButton.SetActive(true);
                noBattlesMessage.SetActive(false);
            }
        }

        private void RemoveInvalidEnemiesFromState()
        {
            AntSystemModel model = Game.Model;
            IList<int> battledEnemyIds = Player.Current.BattledEnemyIds;

            for (int i = 0; i < battledEnemyIds.Count; ++i)
            {
                if (!model.Enemies.ContainsKey(battledEnemyIds[i]))
                {
                    // Stepping i back after RemoveAt rechecks the element that shifted into slot
                    // i. For [7, 99, 98] with 99 and 98 unknown, removing 99 moves 98 into slot 1,
                    // which is then checked too.
                    battledEnemyIds.RemoveAt(i);
                    --i;
                }
            }

            // Keeps the index inside the shortened list; index 2 in a list cut to 2 entries
            // becomes 1.
            _battledEnemyIndex = Mathf.Clamp(_battledEnemyIndex, 0, battledEnemyIds.Count - 1);
        }
    }
}
