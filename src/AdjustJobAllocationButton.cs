/*
 * A press-and-hold button that changes one of the player's four job shares by a fixed delta. The
 * first step happens on press. Update repeats it after repeatDelay seconds and then every
 * repeatInterval seconds while the button is held, using unscaled real time. Each frame Update
 * also disables and hides the button when a step can no longer apply.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Adjust Job Allocation Button")]
    public class AdjustJobAllocationButton : MonoBehaviour
    {
        public float repeatDelay = 1.0f;

        public float repeatInterval = 0.4f;

        /// <summary>
        /// Expected values are scout, nurse, worker or soldier. Any other name reads as 0 and no
        /// step changes anything.
        /// </summary>
        public string jobName;

        /// <summary>
        /// Signed amount added on each step. Its sign decides which limit CanApplyAdjustment tests.
        /// </summary>
        public float delta;

        private Collider _collider;

        private UISprite _sprite;

        private bool _isPressed;

        private float _nextClick;

        private void Awake()
        {
            _collider = collider;
            _sprite = GetComponent<UISprite>();
        }

        private void OnPress(bool isPressed)
        {
            _isPressed = isPressed;
            // The timer is reset on press and on release, so each new hold waits the full
            // repeatDelay before repeating.
            _nextClick = Time.realtimeSinceStartup + repeatDelay;

            if (isPressed)
            {
                ApplyAdjustment();
            }
        }

        private void Update()
        {
            bool canApply = CanApplyAdjustment();

            if (canApply != _collider.enabled)
            {
                _collider.enabled = canApply;
                _sprite.enabled = canApply;
                // The hold is cancelled whenever availability flips, so reaching a limit mid-hold
                // stops the repeating.
                _isPressed = false;
            }

            if (_isPressed && Time.realtimeSinceStartup >= _nextClick)
            {
                _nextClick = Time.realtimeSinceStartup + repeatInterval;
                ApplyAdjustment();
            }
        }

        private float GetCurrentValue()
        {
            Player player = Player.Current;

            switch (jobName)
            {
                case "scout":
                    return player.ScoutJobAllocation;
                case "nurse":
                    return player.NurseJobAllocation;
                case "worker":
                    return player.WorkerJobAllocation;
                case "soldier":
                    return player.SoldierJobAllocation;
                default:
                    return 0f;
            }
        }

        private bool CanApplyAdjustment()
        {
            // A decrease needs the share above 0. An increase needs it below 1 and some population
            // still unallocated. For example, with delta 0.05 and nothing unallocated, the plus
            // button hides.
            if (delta < 0)
            {
                return GetCurrentValue() > 0f;
            }
            else
            {
                return GetCurrentValue() < 1f && Player.Current.UnallocatedJobPercentage > 0f;
            }
        }

        private void ApplyAdjustment()
        {
            Player player = Player.Current;

            switch (jobName)
            {
                case "scout":
                    player.ScoutJobAllocation += delta;
                    break;
                case "nurse":
                    player.NurseJobAllocation += delta;
                    break;
                case "worker":
                    player.WorkerJobAllocation += delta;
                    break;
                case "soldier":
                    player.SoldierJobAllocation += delta;
                    break;
            }

            
        }
    }
}
