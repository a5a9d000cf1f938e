/*
 * Drives the battle screen. When enabled, it fills names, the enemy icon, stats and the
 * simulator's advice from the current BattleSimulator. The Attack, Auto Battle and Retreat
 * handlers run through coroutines or direct simulator calls. Each attack simulates one exchange,
 * plays sounds and hit or miss animations, refreshes the stats, waits the simulator's delay and
 * then asks it to check for victory. A lock depth gates all three handlers, so a press is ignored
 * while the depth is above zero.
 */
using System.Collections;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Battle/Controller")]
    public class BattleScreen : MonoBehaviour
    {
        [SerializeField]
        private AudioClip _buttonPressSound;

        [SerializeField]
        private AudioClip _hitSound;

        [SerializeField]
        private AudioClip _missSound;

        [SerializeField]
        private Animation _playerHitAnimation;

        [SerializeField]
        private Animation _playerMissAnimation;

        [SerializeField]
        private Animation _enemyHitAnimation;

        [SerializeField]
        private Animation _enemyMissAnimation;

        [SerializeField]
        private FeedbackScroller _feedback;

        /// <summary>
        /// This is a counter rather than a flag because an auto battle holds one lock while each
        /// attack inside it adds and releases its own. Input is accepted only at zero.
        /// </summary>
        private int _lockedInputDepth;

        public FeedbackScroller Feedback
        {
            get
            {
                return _feedback;
            }
        }

        private void OnEnable()
        {
            // Old messages are cleared before InitBattleSequence logs the new advice, so text from
            // an earlier battle does not remain.
            Feedback.Clear();
            InitBattleSequence();
            GA.API.Design.NewEvent("Game:Battle:Screen:Battle");
        }

        private bool IsLocked
        {
            get
            {
                return _lockedInputDepth > 0;
            }
        }

        private void LockUserInput()
        {
            _lockedInputDepth++;
        }

        private void UnlockUserInput()
        {
            _lockedInputDepth--;
        }

        [SerializeField]
        private AtlasPageCollection _enemyIcons;

        [SerializeField]
        private UILabel _labelColonyName;

        [SerializeField]
        private UILabel _labelColonyHP;

        [SerializeField]
        private UILabel _labelColonyOffence;

        [SerializeField]
        private UILabel _labelColonyDefence;

        [SerializeField]
        private UISprite _spriteEnemyIcon;

        [SerializeField]
        private UILabel _labelEnemyName;

        [SerializeField]
        private UILabel _labelEnemyHP;

        [SerializeField]
        private UILabel _labelEnemyOffence;

        [SerializeField]
        private UILabel _labelEnemyDefence;

        public AtlasPageCollection EnemyIcons
        {
            get
            {
                return _enemyIcons;
            }
        }

        private void InitBattleSequence()
        {
            BattleSimulator battle = Game.BattleSimulator;

            // When no battle is running, the labels keep their previous contents and the lock
            // depth is not reset.
            if (!battle.IsSimulatingBattle)
            {
                return;
            }

            var enemy = battle.EnemyRecord;

            // Stop animations
            StopAnimation(_playerHitAnimation);
            StopAnimation(_playerMissAnimation);
            StopAnimation(_enemyHitAnimation);
            StopAnimation(_enemyMissAnimation);

            _labelColonyName.text = Game.Current.AntType.Name;
            EnemyIcons.SetSprite(_spriteEnemyIcon, enemy.spriteName);
            _labelEnemyName.text = enemy.Name;
            UpdateStats();

            // This advice is only logged here. OnAutoBattleButton asks the simulator again when
            // pressed.
            var advice = battle.GetAdvice();
            Feedback.Log(advice.message);

            // Clear locking depth
            _lockedInputDepth = 0;
        }

        /// <summary>
        /// Updates the player and enemy stats.
        /// </summary>
        public void UpdateStats()
        {
            BattleSimulator battle = Game.BattleSimulator;
            Player player = Player.Current;

            _labelColonyHP.text = player.HitPoints.ToString();
            _labelColonyOffence.text = player.TotalColonyOffence.ToString();
            _labelColonyDefence.text = player.TotalColonyDefence.ToString();

            _labelEnemyHP.text = battle.EnemyHitPoints.ToString();
            _labelEnemyOffence.text = battle.EnemyOffence.ToString();
            _labelEnemyDefence.text = battle.EnemyDefence.ToString();
        }

        /// <summary>
        /// Activating the object and then stopping the clip before playing restarts it from the
        /// beginning, so a hit on consecutive attacks replays instead of continuing.
        /// </summary>
        private static void StartAnimation(Animation a)
        {
            a.gameObject.SetActive(true);
            a.Stop();
            a.Play();
        }

        /// <summary>
        /// Hides the animation by deactivating its object. StartAnimation reactivates and replays
        /// it.
        /// </summary>
        private static void StopAnimation(Animation a)
        {
            a.gameObject.SetActive(false);
        }

        // This while loop performs an auto battle while we are in a battle,
        // until we win or lose! This while loop calls the following coroutine.
        private IEnumerator DoAutoBattle()
        {
            // Lock until we win (or lose)
            LockUserInput();

            BattleSimulator battle = Game.BattleSimulator;
            Player player = Player.Current;

            // Each pass waits for a whole DoAttack, including its delay and victory check, before
            // testing again. The loop ends when either side has no hit points left or the
            // simulator stops the battle.
            while (battle.IsSimulatingBattle && battle.EnemyHitPoints > 0 && player.HitPoints > 0)
            {
                yield return StartCoroutine(DoAttack());
            }
        }

        // This performs a single attack simulation, and schedules some deays before returning control back to the user.
        private IEnumerator DoAttack()
        {
            // Lock while we are attacking
            LockUserInput();

            BattleSimulator battle = Game.BattleSimulator;

            BattleAttackInfo outcome = battle.SimulateAttack();
            // Both sounds can play in one exchange. For example, damageToEnemy 3 and
            // damageToPlayer 0 makes both flags true.
            bool playMissSound = outcome.damageToEnemy == 0 || outcome.damageToPlayer == 0;
            if (playMissSound)
            {
                AnarchyAudioUtility.PlaySound(_missSound);
            }
            bool playHitSound = outcome.damageToEnemy > 0 || outcome.damageToPlayer > 0;
            if (playHitSound)
            {
                AnarchyAudioUtility.PlaySound(_hitSound);
            }

            // Each side shows exactly one of its two animations per attack, chosen by whether that
            // side took damage.
            if (outcome.damageToPlayer > 0)
            {
                StartAnimation(_playerHitAnimation);
                StopAnimation(_playerMissAnimation);
            }
            else
            {
                StopAnimation(_playerHitAnimation);
                StartAnimation(_playerMissAnimation);
            }

            if (outcome.damageToEnemy > 0)
            {
                StartAnimation(_enemyHitAnimation);
                StopAnimation(_enemyMissAnimation);
            }
            else
            {
                StopAnimation(_enemyHitAnimation);
                StartAnimation(_enemyMissAnimation);
            }

            UpdateStats();

            // WaitForSeconds uses scaled game time, so this pause stretches or stops with
            // Time.timeScale.
            yield return new WaitForSeconds(battle.delayBetweenAutoBattleAttacks);

            // Victory is checked only after the delay, once this attack's stats and animations are
            // already on screen.
            battle.CheckForVictory();

            // Unlock now that we can user can interact
            UnlockUserInput();
        }

        // This is bound to the Auto Battle button.
        public void OnAutoBattleButton()
        {
            if (IsLocked)
            {
                return;
            }

            AnarchyAudioUtility.PlaySound(_buttonPressSound);

            BattleSimulator battle = Game.BattleSimulator;
            var advice = battle.GetAdvice();
            // When the advice says not to attack, this button retreats instead.
            if (advice.attack)
            {
                StartCoroutine(DoAutoBattle());
            }
            else
            {
                battle.SimulateRetreat();
            }

            GA.API.Design.NewEvent("Game:Battle:Button:AutoBattle");
        }

        // This is bound to the Retreat button
        private void OnRetreatButton()
        {
            if (IsLocked)
            {
                return;
            }

            // No unlock follows in this method. Input stays blocked until InitBattleSequence
            // resets the depth the next time the screen is enabled with a battle running.
            LockUserInput();

            AnarchyAudioUtility.PlaySound(_buttonPressSound);

            BattleSimulator battle = Game.BattleSimulator;
            battle.SimulateRetreat();
            UpdateStats();

            GA.API.Design.NewEvent("Game:Battle:Button:Retreat");
        }

        // This is bound to the Attack button
        private void OnAttackButton()
        {
            if (IsLocked)
            {
                return;
            }

            AnarchyAudioUtility.PlaySound(_buttonPressSound);

            // This call does not wait for the coroutine. DoAttack takes its lock during its first
            // step, which runs inside StartCoroutine, so a second press is refused.
            StartCoroutine(DoAttack());

            GA.API.Design.NewEvent("Game:Battle:Button:Attack");
        }
    }
}
