/*
 * Shows the player's four job shares as whole percentages, plus a warning for any share still
 * unassigned. Update rebuilds the labels only when a share differs from its cached copy, and Start
 * also calls it once.
 */
using System;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Job Allocation Feedback")]
    public sealed class JobAllocationFeedback : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelScoutAllocation;

        [SerializeField]
        private UILabel _labelNurseAllocation;

        [SerializeField]
        private UILabel _labelWorkerAllocation;

        [SerializeField]
        private UILabel _labelSoldierAllocation;

        [SerializeField]
        private UILabel _labelUnallocated;

        /// <summary>
        /// Starting at -1 means any share that is not -1 differs from its cached copy, so the first
        /// Update fills every label.
        /// </summary>
        private float _scoutAllocation = -1;

        private float _nurseAllocation = -1;

        private float _workerAllocation = -1;

        private float _soldierAllocation = -1;

        private void Start()
        {
            Update();
        }

        private void Update()
        {
            Player player = Player.Current;

            if (_scoutAllocation != player.ScoutJobAllocation ||
                _nurseAllocation != player.NurseJobAllocation ||
                _workerAllocation != player.WorkerJobAllocation ||
                _soldierAllocation != player.SoldierJobAllocation)
            {
                _scoutAllocation = player.ScoutJobAllocation;
                _nurseAllocation = player.NurseJobAllocation;
                _workerAllocation = player.WorkerJobAllocation;
                _soldierAllocation = player.SoldierJobAllocation;

                // Rounding each share separately can leave the total away from 100. For example,
                // 0.5, 0.166, 0.167 and 0.167 round to 50, 17, 17 and 17, which totals 101.
                int scoutAllocation = Mathf.RoundToInt(_scoutAllocation * 100);
                int nurseAllocation = Mathf.RoundToInt(_nurseAllocation * 100);
                int workerAllocation = Mathf.RoundToInt(_workerAllocation * 100);
                int soldierAllocation = Mathf.RoundToInt(_soldierAllocation * 100);

                // adjust so that numbers total to 100%
                int unallocated = 100 - scoutAllocation - nurseAllocation - workerAllocation - soldierAllocation;
                // The points lost or gained by rounding are only redistributed when the model says
                // nothing is truly unallocated, so a real gap is still shown.
                if (unallocated != 0 && Mathf.Approximately(player.UnallocatedJobPercentage, 0))
                {
                    // Each figure is that share's rounding error. In the example these are 0, 0.4,
                    // 0.3 and 0.3, so nurse has the largest error and absorbs the -1, becoming 16
                    // and making the total 100.
                    float scoutAdjust = Mathf.Abs(scoutAllocation - _scoutAllocation * 100);
                    float nurseAdjust = Mathf.Abs(nurseAllocation - _nurseAllocation * 100);
                    float workerAdjust = Mathf.Abs(workerAllocation - _workerAllocation * 100);
                    float soldierAdjust = Mathf.Abs(soldierAllocation - _soldierAllocation * 100);

                    // The comparisons are strict, so ties fall through to later shares. Soldier
                    // takes the difference when no earlier share is strictly largest.
                    if (scoutAdjust > nurseAdjust && scoutAdjust > workerAdjust && scoutAdjust > soldierAdjust)
                    {
                        scoutAllocation += unallocated;
                    }
                    else if (nurseAdjust > workerAdjust && nurseAdjust > soldierAdjust)
                    {
                        nurseAllocation += unallocated;
                    }
                    else if (workerAdjust > soldierAdjust)
                    {
                        workerAllocation += unallocated;
                    }
                    else
                    {
                        soldierAllocation += unallocated;
                    }
                }

                _labelScoutAllocation.text = scoutAllocation + "%";
                _labelNurseAllocation.text = nurseAllocation + "%";
                _labelWorkerAllocation.text = workerAllocation + "%";
                _labelSoldierAllocation.text = soldierAllocation + "%";

                // This is recomputed after the correction and clamped at 0, so a total above 100
                // shows no warning.
                unallocated = Mathf.Max(0, 100 - scoutAllocation - nurseAllocation - workerAllocation - soldierAllocation);
                if (unallocated > 0)
                {
                    _labelUnallocated.text = String.Format("{0}% of population still need jobs!", unallocated);
                    _labelUnallocated.enabled = true;
                }
                else
                {
                    _labelUnallocated.enabled = false;
                }
            }
        }
    }
}
