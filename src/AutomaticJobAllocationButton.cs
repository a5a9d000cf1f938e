/*
 * Applies a preset job split on press. It clears the player's allocations first, then sets each of
 * the four shares to the value configured in the inspector, where the Range attribute keeps each
 * value between 0 and 1.
 */
using System;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Automatic Job Allocation Button")]
    public class AutomaticJobAllocationButton : MonoBehaviour
    {
        [Range(0, 1)]
        public float scoutAllocation;

        [Range(0, 1)]
        public float nurseAllocation;

        [Range(0, 1)]
        public float workerAllocation;

        [Range(0, 1)]
        public float soldierAllocation;

        private void OnPress()
        {
            Player player = Player.Current;

            player.UnallocateJobs();
            player.ScoutJobAllocation = scoutAllocation;
            player.NurseJobAllocation = nurseAllocation;
            player.WorkerJobAllocation = workerAllocation;
            player.SoldierJobAllocation = soldierAllocation;
        }
    }
}
