/*
 * Runs a round-based fight between the current player and one enemy record. BeginBattle rolls the
 * enemy's hit points, offence and defence and remembers the enemy id. Each SimulateAttack then
 * trades one blow each way, and CheckForVictory ends the fight on game over or once the enemy
 * falls to its minimum hit points. SimulateRetreat instead costs population and ends the fight. A
 * non-null EnemyRecord marks a battle in progress, and EndBattle clears it. GetAdvice scores the
 * two sides to suggest attacking or retreating.
 */
using System;
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
/// <summary>
/// Result of GetAdvice: whether attacking is suggested, plus the text shown to the player.
/// </summary>
public struct BattleAdvice
{
    public bool attack;
    public string message;
    
    public BattleAdvice(bool attack, string message)
    {
        this.attack = attack;
        this.message = message;
    }
}

[AddComponentMenu("AntWar/System/Battle Simulator")]
public class BattleSimulator : MonoBehaviour
{
    #region Public Properties

    #region Enemy State

    public EnemyRecord EnemyRecord { get; private set; }
    public int EnemyHitPoints { get; set; }
    public int EnemyMinimumHitPoints { get; private set; }
    public int EnemyOffence { get; set; }
    public int EnemyDefence { get; set; }

    #endregion

    #endregion

    #region Public Self-Explanatory Variables

    /// <summary>
    /// Fraction of population lost per retreat; at 0.005 a colony of 1000 loses 5.
    /// </summary>
    public float retreatPenalty = 0.005f;
    public float delayBetweenAutoBattleAttacks = 0.4f;
    /// <summary>
    /// Half-width of the random factor applied to army enemies; 0.4 gives a factor between 0.6 and
    /// 1.4.
    /// </summary>
    public float enemyArmyOffenceRange = 0.4f;

    #endregion

    #region State Preparation

    private void PrepareEnemyState(EnemyRecord record)
    {
        Player player = Player.Current;
        int armyOffence = player.TotalColonyOffence;

        EnemyRecord = record;
        // Hit points are drawn from the record's initialHitPoints with the player's hit points
        // passed in; defeat comes at a share of that roll, for example 200 at a percentage of 0.25
        // gives a minimum of 50.
        EnemyHitPoints = Mathf.RoundToInt(record.initialHitPoints.DispenseRandom(player.HitPoints));
        EnemyMinimumHitPoints = Mathf.RoundToInt(EnemyHitPoints * record.defeatHitPointPercentage);

        // Fix bogus army offence.
        float randomOffence;
        if (record.HasTag("army"))
        {
            // Army enemies scale with the player's own offence; an offence of 100 gives an enemy
            // offence between 60 and 140 with the default range.
            randomOffence = armyOffence * UnityEngine.Random.Range(
                1f - enemyArmyOffenceRange,
                1f + enemyArmyOffenceRange);
        }
        else
        {
            randomOffence = record.attack.DispenseRandom(player.HitPoints);
        }
        
        // Clamped so a negative roll cannot give negative offence.
        EnemyOffence = Mathf.Max(0, Mathf.RoundToInt(randomOffence));
        // Defence is the record's fraction of the player's offence, so a defence of 0.5 against an
        // offence of 100 gives 50.
        EnemyDefence = Mathf.RoundToInt(record.defence * armyOffence);
    }

    #endregion

    #region State Management

    public bool IsSimulatingBattle { get { return EnemyRecord != null; } }

    public virtual void BeginBattle(EnemyRecord record)
    {
        PrepareEnemyState(record);

        // The id is added only once, however many times the same enemy is fought.
        if ( ! Player.Current.BattledEnemyIds.Contains(record.EnemyId))
        {
            Player.Current.BattledEnemyIds.Add(record.EnemyId);
        }
    }

    public virtual void EndBattle()
    {
        EnemyRecord = null;
    }

    public virtual void SimulateRetreat()
    {
        ResourceMetrics resources = Player.Current.Resources;

        Player.Current.BattleRetreatCount++;

        // Apply retreat penalty.
        int populationPenalty = Mathf.RoundToInt(resources.Population * retreatPenalty);
        // The penalty is applied only if at least one ant would remain.
        if (resources.Population - populationPenalty >= 1)
        {
            resources.Population -= populationPenalty;
        }

        Game.GUI.ActiveScreen = AntGUI.AntScreen.BattleRetreat;
        FeedbackScroller feedback = Game.GUI.BattleRetreatScreen.Feedback;
        feedback.Clear();
        feedback.Log(String.Format(Localization.Localize("Battle.RetreatFromEnemy"), EnemyRecord.Name));
        // The singular text is used only when exactly one ant was lost.
        feedback.Log(String.Format(Localization.Localize(populationPenalty == 1
                ? "Battle.RetreatPenalty"
                : "Battle.RetreatPenalty:plural"), populationPenalty));
        // Ends the battle last because the log lines above read EnemyRecord.Name.
        EndBattle();
    }

    #endregion

    #region Core State Machine (core battle logic)

    private int CalculateDamageDealtByPlayer()
    {
        int offence = Player.Current.TotalColonyOffence;
        // Unity's int Range excludes its upper bound, so this rolls 0 to offence inclusive; an
        // offence of 1 or less always deals exactly 1.
        int playerAttack = (offence > 1)
            ? UnityEngine.Random.Range(0, offence + 1)
            : 1;
        return Mathf.Max(0, playerAttack);
    }

    private int CalculateDamageInflictedUponPlayer()
    {
        int defence = Player.Current.TotalColonyDefence;
        // Rolls 0 to EnemyOffence, and an offence of 1 or less deals nothing; defence is then
        // subtracted and the result floored at 0, so with offence 10 and defence 4 a roll of 7
        // deals 3 and any roll up to 4 deals 0.
        int enemyAttack = (EnemyOffence > 1)
            ? UnityEngine.Random.Range(0, EnemyOffence + 1)
            : 0;
        return Mathf.Max(0, enemyAttack - defence);
    }
    
    /// <summary>
    /// One round: the player strikes first, and the enemy strikes back in the same round even if
    /// its hit points just reached zero. Damage fields stay at their defaults when no damage is
    /// dealt. Victory and game over are left to CheckForVictory.
    /// </summary>
    public virtual BattleAttackInfo SimulateAttack()
    {
        BattleAttackInfo info = new BattleAttackInfo();

        // Sanity Check
        if (EnemyHitPoints < EnemyMinimumHitPoints)
        {
            // Uh, shouldn't this have been handled by now?
            Debug.LogWarning("Enemy hit points are below minimum yet player is attacking? The player should have already defeated this foe!");
        }

        
        FeedbackScroller feedback = Game.GUI.BattleScreen.Feedback;

        // Player: Attack enemy!
        int playerDamage = CalculateDamageDealtByPlayer();
        if (playerDamage > 0)
        {
            info.damageToEnemy = playerDamage;
            // Floored at zero so hit points never go negative.
            EnemyHitPoints = Mathf.Max(0, EnemyHitPoints - playerDamage);
            feedback.Log(String.Format(Localization.Localize("Battle.PlayerDealtDamage"), EnemyRecord.Name, playerDamage));
        }
        else
        {
            feedback.Log(String.Format(Localization.Localize("Battle.EnemyDodgedDamage"), EnemyRecord.Name, playerDamage));
        }
       
        // Enemy: Attack player!
        int enemyDamage = CalculateDamageInflictedUponPlayer();
        if (enemyDamage > 0)
        {
            info.damageToPlayer = enemyDamage;
            Player.Current.HitPoints = Mathf.Max(0, Player.Current.HitPoints - enemyDamage);
            feedback.Log(String.Format(Localization.Localize("Battle.EnemyDealtDamage"), EnemyRecord.Name, enemyDamage));
        }

        return info;
    }

    #endregion

    #region Victory!

    public bool CheckForVictory()
    {
        Player player = Player.Current;

        // Game over is checked before the enemy's hit points, so a round that ends both fights
        // counts as a loss and returns false.
        if (Game.Current.CheckForGameOver())
        {
            AnarchyAudioUtility.StopAllSounds();
            EndBattle();
            Game.GUI.ActiveScreen = AntGUI.AntScreen.SimulateDay;
            Game.Current.AutoHandleGameOver();
        }
        else if (EnemyHitPoints <= EnemyMinimumHitPoints)
        {
            player.BattleVictoryCount++;

            Game.GUI.ActiveScreen = AntGUI.AntScreen.BattleVictory;
            FeedbackScroller feedback = Game.GUI.BattleVictoryScreen.Feedback;

            feedback.Clear();
            feedback.Log(EnemyRecord.DefeatMessage);

            // The modifiers are applied between BeginDiff and EndDiffList so the victory log lists
            // exactly the resources they changed.
            ResourceMetrics.BeginDiff(player.Resources);
            EnemyRecord.resourceModifiers.ApplyToResources(player.Resources);
            feedback.Log(ResourceMetrics.EndDiffList(player.Resources));

            // As with retreat, the battle ends only after the log has read EnemyRecord.
            EndBattle();
            return true;
        }
        return false;
    }

    #endregion

    #region Battle Advice

    public virtual BattleAdvice GetAdvice()
    {
        Player player = Player.Current;

        int playerHp = player.HitPoints;
        float playerOffence = player.TotalColonyOffence;
        float playerDefence = player.TotalColonyDefence;

        int enemyHp = EnemyHitPoints;
        float enemyOffence = EnemyOffence;
        float enemyDefence = EnemyDefence;

        // Rounds each side needs; each is read only inside the branch where its denominator is
        // positive.
        float survivalTime = playerHp / (enemyOffence - playerDefence);
        float killTime = enemyHp / (playerOffence - enemyDefence);

        int attackCount = 0;
        int retreatCount = 0;

        // Each test below adds points to one side, and a tie favours retreat. For example, with 50
        // player HP against 30 enemy HP (+1 attack), a kill time of 1.5 (+3 attack) and a survival
        // time of 5 (+1 retreat), the total is 4 to 1, so attack is advised.
        if (playerHp >= EnemyHitPoints)
        {
            attackCount++;
        }
        else
        {
            retreatCount++;
        }

        string offenceGoal;
        if (playerOffence > enemyDefence)
        {
            if (killTime < 2f)
            {
                offenceGoal = Localization.Localize("Advisor.StrongOffence");
                attackCount += 3;
            }
            else if (killTime < 5f)
            {
                offenceGoal = Localization.Localize("Advisor.OkOffence");
                attackCount += 2;
            }
            else
            {
                offenceGoal = Localization.Localize("Advisor.LittleOffence");
            }
        }
        else
        {
            offenceGoal = Localization.Localize("Advisor.LittleOffence");
            retreatCount += 2;
        }

        string defenceGoal;
        if (enemyOffence > playerDefence)
        {
            if (survivalTime < 2f)
            {
                defenceGoal = Localization.Localize("Advisor.VeryWeakDefence");
                retreatCount += 3;
            }
            else if (survivalTime < 5f)
            {
                defenceGoal = Localization.Localize("Advisor.WeakDefence");
                retreatCount += 2;
            }
            else
            {
                defenceGoal = Localization.Localize("Advisor.GoodDefence");
                retreatCount++;
            }
        }
        else
        {
            defenceGoal = Localization.Localize("Advisor.StrongDefence");
            attackCount++;
        }

        string suggestion = (attackCount > retreatCount)
            ? "Advisor.Attack"
            : "Advisor.Retreat";

        // The defence text is formatted with the enemy's name and followed by the localized
        // suggestion.
        string message =
            String.Format(defenceGoal, EnemyRecord.Name)
            + "\n"
            + Localization.Localize(suggestion);

        return new BattleAdvice(attackCount > retreatCount, message);
    }

    #endregion
}
}
