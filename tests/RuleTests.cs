/*
 * Checks the rules under the jobs in a running game: job shares, daily upkeep and caps, battle
 * advice and enemy rolls, retreats, level climbs, nest moves, store limits, weather sampling and
 * resource modifiers. Most tests start a new game through Play, set fields on Player.Current,
 * Game.BattleSimulator, Game.WeatherSimulator or the model directly, and then either call the
 * simulators or run a day with press and wait commands. Assertions read both the live state and
 * the text of the day and battle logs.
 */
using System;
using System.Linq;
using AntWar;
using AntWar.Model;
using UnityEngine;
using Xunit;
using ValueType = AntWar.Model.ValueType;

namespace Tests
{
    /// <summary>The rules the jobs rest on, in a running game.</summary>
    public class RuleTests
    {
        const string Listing = "GUI(Clone)/Colony/Store/Scroll View/Listing/";
        const string Log = "GUI(Clone)/Day/Log View/Log";

        /// <summary>
        /// Returns the ant counts in job order Scout, Nurse, Worker, Soldier, so they can be
        /// compared with arrays.
        /// </summary>
        static int[] Counts(Player p) => new[] { p.ScoutAntCount, p.NurseAntCount, p.WorkerAntCount, p.SoldierAntCount };

        [Fact]
        public void RaisingOneJobShrinksTheOthersInProportionAndEveryAntGetsAJob()
        {
            using Play play = new Play();
            play.NewGame();
            Player player = Player.Current;
            // Raising soldiers to one half shrinks the other three by a single factor, keeping
            // their 12 to 5 to 3 ratio within the half that is left, so no share is lost.
            player.SoldierJobAllocation = 0.5f;
            Assert.Equal(new[] { 0.3f, 0.125f, 0.075f }, new[] { player.ScoutJobAllocation, player.NurseJobAllocation, player.WorkerJobAllocation }, new Near());
            Assert.Equal(0f, player.UnallocatedJobPercentage);
            Assert.Equal(player.Resources.Population, Counts(player).Sum());

            // A share just over one is clamped to exactly one, and every ant then works as a
            // nurse.
            player.NurseJobAllocation = 1.00001f;
            Assert.Equal(1f, player.NurseJobAllocation);
            Assert.Equal(new[] { 0, player.Resources.Population, 0, 0 }, Counts(player));

            // Nurses fall to 0.95, which leaves 0.05 free; the worker raise of 0.02 comes out of
            // that free share, so nurses keep 0.95 and 0.03 stays unallocated.
            player.NurseJobAllocation -= 0.05f;
            player.WorkerJobAllocation += 0.02f;
            Assert.Equal(0.03f, player.UnallocatedJobPercentage, 4);
            // Rounding the shares into counts never gives a negative count.
            Assert.True(Array.TrueForAll(Counts(player), c => c >= 0));
        }

        [Fact]
        public void UpkeepEatsTheFoodAndAStarvingColonyLosesAnts()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            Player player = Player.Current;
            // With foraging off no food comes in, so the four in store are all the colony can eat.
            player.ForageFactor = 0f;
            player.Resources.Food = 4;
            int population = player.Resources.Population;
            // The upkeep is read before the day so that the starving message can be matched.
            int upkeep = player.RequiredFoodPerTick;
            play.Do("press Start Day", "wait 6");

            Assert.Equal(0, player.Resources.Food);
            Assert.Contains(string.Format("The colony is starving! It needed {0} food.", upkeep), Play.Text(Log));
            Assert.Contains("The colony ate 4 food today.", Play.Text(Log));
            Assert.True(player.Resources.Population < population);
        }

        [Fact]
        public void TheDayEndsWithTheBonusTheWormholeGemAndTheFoodAndNestCaps()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            Player player = Player.Current;
            // The day's end is set up with a bonus of 2 ants, far more food than can be kept, a
            // nest above its maximum, one wormhole purchase and day 10.
            player.BonusResources.Population = 2;
            player.Resources.Food = 1000;
            player.Resources.NestSize = player.MaximumNestSize + 100;
            Unibiller.SetPurchaseCountForTest("com.selmerex.antwar.gemwormhole", 1);
            Game.Current.DayNumber = 10;
            int gems = player.Resources.Gems;
            play.Do("press Start Day", "wait 6");

            string log = Play.Text(Log);
            Assert.Contains("Daily bonus: 2 Population", log);
            Assert.Contains("The gem wormhole brought you a gem!", log);
            // The wormhole adds exactly one gem on this day.
            Assert.Equal(gems + 1, player.Resources.Gems);
            // The excess food spoils, and the oversized nest is cut back to its maximum.
            Assert.Contains("some went bad", log);
            Assert.Contains("part of it fell in", log);
            Assert.Equal(player.MaximumNestSize, player.Resources.NestSize);
        }

        [Fact]
        public void AdviceWeighsHitPointsAttackAndDefence()
        {
            using Play play = new Play();
            play.NewGame();
            BattleSimulator battle = Game.BattleSimulator;
            // Enemy 1 is the spider; with one hit point and no offence it cannot hurt the colony,
            // so the advice is to attack.
            battle.BeginBattle(Game.Model.Enemies.Lookup(1));
            battle.EnemyHitPoints = 1;
            battle.EnemyOffence = 0;
            battle.EnemyDefence = 0;
            BattleAdvice advice = battle.GetAdvice();
            Assert.True(advice.attack);
            Assert.Equal("The Spider can't hurt your colony.\nAdvice: attack!", advice.message);

            // An enemy that outclasses the colony in both hit points and offence gets the retreat
            // advice.
            battle.EnemyHitPoints = 10000;
            battle.EnemyOffence = 10000;
            advice = battle.GetAdvice();
            Assert.False(advice.attack);
            Assert.Equal("The Spider will wipe out your colony in no time!\nAdvice: retreat!", advice.message);
        }

        [Fact]
        public void ArmiesMirrorTheColonysOffenceAndOtherEnemiesRollTheirOwn()
        {
            using Play play = new Play();
            play.NewGame();
            // With every ant a soldier, the colony's offence is large enough for the mirrored
            // ranges to be checked.
            Player.Current.SoldierJobAllocation = 1f;
            int offence = Player.Current.TotalColonyOffence;
            BattleSimulator battle = Game.BattleSimulator;
            // Fifty rolls check the ranges: the army, enemy 2, draws offence between 0.6 and 1.4
            // times the colony's, with half the colony's offence as defence and half its own hit
            // points as its minimum, while the spider rolls offence from 2 to 6.
            for (int i = 0; i < 50; i++)
            {
                battle.BeginBattle(Game.Model.Enemies.Lookup(2));
                Assert.InRange(battle.EnemyOffence, Mathf.RoundToInt(offence * 0.6f), Mathf.RoundToInt(offence * 1.4f));
                Assert.Equal(Mathf.RoundToInt(offence * 0.5f), battle.EnemyDefence);
                Assert.Equal(Mathf.RoundToInt(battle.EnemyHitPoints * 0.5f), battle.EnemyMinimumHitPoints);
                battle.BeginBattle(Game.Model.Enemies.Lookup(1));
                Assert.InRange(battle.EnemyOffence, 2, 6);
            }
            // Each enemy is recorded once, in the order it was first fought, despite the hundred
            // battles.
            Assert.Equal(new[] { 2, 1 }, Player.Current.BattledEnemyIds);
        }

        [Fact]
        public void AutoBattleFightsWhenAdvisedToAndRetreatCostsAShareOfTheColony()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            // Both battle events are made certain, and the level 1 weight for the second is set to
            // 1 so the army fight also comes.
            Game.Model.Events[0].chance = 1f;
            Game.Model.Events[1].chance = 1f;
            Game.Model.Levels.Lookup(1).EventChanceModifiers[1] = 1f;
            BattleSimulator battle = Game.BattleSimulator;
            play.Do("press Start Day", "wait 1.2");
            // An enemy with no offence makes Auto Battle fight and win.
            battle.EnemyOffence = 0;
            play.Do("press Auto Battle", "wait 5");
            Assert.True(Play.Active("GUI(Clone)/Victory"));

            play.Do("press Continue", "wait 1.2");
            Assert.Equal("Red Army", battle.EnemyRecord.Name);
            // A penalty of 0.5 and an overwhelming enemy make Auto Battle retreat and lose half
            // the colony, rounded; for example, 120 ants would lose 60.
            battle.retreatPenalty = 0.5f;
            battle.EnemyOffence = 10000;
            int population = Player.Current.Resources.Population;
            play.Do("press Auto Battle");
            Assert.True(Play.Active("GUI(Clone)/Retreat"));
            int lost = Mathf.RoundToInt(population * 0.5f);
            Assert.Equal(population - lost, Player.Current.Resources.Population);
            Assert.EndsWith("Your colony ran from the Red Army.\n" + lost + " ants were lost in the retreat.", Play.Text("GUI(Clone)/Retreat/Log View/Log"));
            Assert.Equal(new[] { 1, 1 }, new[] { Player.Current.BattleVictoryCount, Player.Current.BattleRetreatCount });

            // A colony of one ant loses nobody in a retreat.
            Player.Current.Resources.Population = 1;
            battle.BeginBattle(Game.Model.Enemies.Lookup(1));
            battle.SimulateRetreat();
            Assert.Equal(1, Player.Current.Resources.Population);
        }

        [Fact]
        public void OneDayCanClimbSeveralLevelsApplyingEachLevelsModifiers()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            Player player = Player.Current;
            float hatchFactor = player.HatchFactor;
            // The rating counter is read first so the test can tell which level ups raise it.
            int gems = player.Resources.Gems, ratingEvents = UniRate.Instance.eventCount;
            // 160 ants at level 1 climb to level 3 in one day; the screen shows level 3 with its
            // message, and both levels' rewards apply: +0.075 hatch factor from level 2 and +2
            // gems from level 3.
            player.Resources.Population = 160;
            play.Do("press Start Day", "wait 6");
            Assert.Equal(3, player.Level.LevelNumber);
            Assert.Equal("3", Play.Text("GUI(Clone)/Level Up/Level"));
            Assert.Equal("Your colony is a force in the neighbourhood!\n\n+2 gems.", Play.Text("GUI(Clone)/Level Up/Message"));
            Assert.Equal(hatchFactor + 0.075f, player.HatchFactor, 5);
            Assert.Equal(gems + 2, player.Resources.Gems);
            // Neither of these level ups raises the rating counter.
            Assert.Equal(ratingEvents, UniRate.Instance.eventCount);

            play.Do("press Continue", "press Return To Colony");
            // Starting from level 5, reaching level 6 does raise the counter by one.
            player.Level = Game.Model.Levels.Lookup(5);
            player.Resources.Population = 300;
            play.Do("press Start Day", "wait 6");
            Assert.Equal("6", Play.Text("GUI(Clone)/Level Up/Level"));
            Assert.Equal(ratingEvents + 1, UniRate.Instance.eventCount);
        }

        [Fact]
        public void AColonyAtItsLevelsMaximumStaysOnThatLevelAlsoAfterAResume()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            Player player = Player.Current;
            // No hatching and plenty of food keep the population fixed at 130 through the day.
            player.HatchFactor = 0f;
            player.Resources.Food = 1000;
            player.Level = Game.Model.Levels.Lookup(2);
            player.Resources.Population = 130;
            play.Do("press Start Day", "wait 6", "press Return To Colony");
            Assert.Equal(130, player.Resources.Population);
            // 130 sits at level 2's upper bound, so the colony stays on that level, and the saved
            // level survives a resume.
            Assert.Equal(2, player.Level.LevelNumber);

            play.Do("pause");
            using Play next = new Play(dataPath: play.DataPath);
            next.Do("press Resume");
            Assert.Equal(2, Player.Current.Level.LevelNumber);
            // One more ant and the end of the day move the colony up to level 3.
            Player.Current.Resources.Population = 131;
            Player.Current.OnEndDay();
            Assert.Equal(3, Player.Current.Level.LevelNumber);
        }

        [Fact]
        public void TheNestMovesOnlyAlongRoutesAtTheRightLevelForGemsOrAPassport()
        {
            using Play play = new Play();
            play.NewGame();
            Player player = Player.Current;
            // The yard is the current place, the forest has no route from it, and the garden has
            // one.
            Assert.Equal(CanMoveNestResult.AlreadyThere, player.CanMoveNestTo("yard"));
            Assert.Equal(CanMoveNestResult.NotConnected, player.CanMoveNestTo("forest"));
            Assert.Equal(CanMoveNestResult.Yes, player.CanMoveNestTo("garden"));
            // Two gems are left, less than the garden's three-gem cost.
            player.SpendGems(player.Resources.Gems - 2);
            Assert.Equal(CanMoveNestResult.CantAffordTo, player.CanMoveNestTo("garden"));

            // A passport purchase makes the move free: the popup shows the free pass instead of
            // the cost, and the two gems are kept.
            Unibiller.SetPurchaseCountForTest("com.selmerex.antwar.passport", 1);
            play.Do("press Nest Tab", "press Garden");
            Assert.True(Play.Active("GUI(Clone)/Colony/Nest/Popup/Free Pass"));
            Assert.False(Play.Active("GUI(Clone)/Colony/Nest/Popup/Gem Cost"));
            play.Do("press Accept");
            Assert.Equal("garden", Application.loadedLevelName);
            Assert.Equal(2, player.Resources.Gems);
            // From the garden the forest is connected, but moving there needs level 2.
            Assert.Equal(CanMoveNestResult.InsufficientPlayerLevel, player.CanMoveNestTo("forest"));
            player.Level = Game.Model.Levels.Lookup(2);
            Assert.Equal(CanMoveNestResult.Yes, player.CanMoveNestTo("forest"));
        }

        [Fact]
        public void TheStoreRefusesWhatIsTooDearOrTooHighAndShowsTheLastStageOnceAllAreBought()
        {
            using Play play = new Play();
            play.NewGame().Do("press Store Tab");
            Player player = Player.Current;
            // With three gems left the supermarket is too dear, so the purchase is refused and its
            // cost turns red.
            player.SpendGems(player.Resources.Gems - 3);
            play.Do("press Item(Clone)#1/Buy", "wait 0.3");
            Assert.False(player.HasUpgrade("ant_supermarket"));
            Assert.Equal(new Color(1f, 0f, 0f), Play.Find(Listing + "Item(Clone)#1/Gem Cost").GetComponent<UILabel>().color);

            // The second nursery press is refused, so stage 1 stays bought exactly once.
            play.Do("press Item(Clone)#2/Buy", "wait 0.3", "press Item(Clone)#2/Buy", "wait 0.3");
            Assert.Equal(1, player.GetUpgradeLevel("nursery"));
            Assert.Equal(1, player.CountPurchases("nursery_1"));

            // Recording stage 3 marks the nursery complete: the last icon shows, the stage reads
            // max, and Buy is hidden.
            player.RecordUpgrade("nursery", 3);
            play.Do("wait 0.3");
            Assert.Equal("nursery_3", Play.Find(Listing + "Item(Clone)#2/Icon").GetComponent<UISprite>().spriteName);
            Assert.Equal("Stage 0 (max)", Play.Text(Listing + "Item(Clone)#2/Stage"));
            Assert.False(Play.Active(Listing + "Item(Clone)#2/Buy"));

            player.RewardGems(2);
            // Food delivery can be bought more than once, and each press is counted.
            play.Do("press Item(Clone)#5/Buy", "wait 0.3", "press Item(Clone)#5/Buy", "wait 0.3");
            Assert.Equal(2, player.CountPurchases("food_delivery"));
        }

        [Fact]
        public void AnExtremeTemperatureComesWithItsChanceAndAStationMakesTheForecastExact()
        {
            using Play play = new Play();
            play.NewGame();
            WeatherSimulator simulator = Game.WeatherSimulator;
            WeatherRecord march = Game.Model.Weather.Lookup(3);
            DateTime date = new DateTime(2025, 3, 10);
            // Both extremes are set to 100, outside March's minimum and maximum, so an extreme
            // roll is easy to spot.
            march.ExtremeHighTemp = march.ExtremeLowTemp = 100f;
            for (int i = 0; i < 100; i++)
            {
                // With no extreme chance the temperature stays inside the month's range; with a
                // certain extreme it always falls outside it.
                march.ExtremeHighChance = march.ExtremeLowChance = 0f;
                simulator.SampleWeather(date);
                Assert.InRange(simulator.Temperature, march.MinTemp, march.MaxTemp);
                march.ExtremeHighChance = march.ExtremeLowChance = 1f;
                simulator.SampleWeather(date);
                Assert.False(simulator.Temperature >= march.MinTemp && simulator.Temperature <= march.MaxTemp, simulator.Temperature.ToString());
            }

            // Owning a weather station makes the predicted temperature equal the sampled one.
            Player.Current.RecordUpgrade("weather_station", 1);
            simulator.SampleWeather(date);
            Assert.Equal(simulator.Temperature, simulator.PredictedTemperature);
        }

        [Fact]
        public void ModifiersChangeResourcesByValueOrShareAndNeverBelowZero()
        {
            using Play play = new Play();
            play.NewGame();
            ResourceMetrics resources = Player.Current.Resources;
            // Starting from food 10: +50% gives 15, times 3 gives 45, and halving gives 22 from
            // 22.5.
            resources.Food = 10;
            Modify(VariableContext.Resources, "Food", ValueType.Percentage, 0.5f, VariableOperation.Increment);
            Assert.Equal(15, resources.Food);
            Modify(VariableContext.Resources, "Food", ValueType.Numeric, 3f, VariableOperation.Multiply);
            Assert.Equal(45, resources.Food);
            Modify(VariableContext.Resources, "Food", ValueType.Numeric, 2f, VariableOperation.Divide);
            Assert.Equal(22, resources.Food);
            // Dividing an empty nest leaves it at zero instead of failing.
            resources.NestSize = 0;
            Modify(VariableContext.Resources, "NestSize", ValueType.Percentage, 0.5f, VariableOperation.Divide);
            Assert.Equal(0, resources.NestSize);
            // Assign sets bonus gems to 4, but assigning 0 to food leaves it at 22.
            Modify(VariableContext.BonusResources, "Gems", ValueType.Numeric, 4f, VariableOperation.Assign);
            Assert.Equal(4, Player.Current.BonusResources.Gems);
            Modify(VariableContext.Resources, "Food", ValueType.Numeric, 0f, VariableOperation.Assign);
            Assert.Equal(22, resources.Food);
            // An unknown variable name is logged rather than thrown.
            Modify(VariableContext.Player, "NoSuchThing", ValueType.Numeric, 1f, VariableOperation.Increment);
            Assert.Contains("Unknown variable 'NoSuchThing'", play.Log.ToString());

            // A numeric -100 on food stops at zero, and a 0.25 percentage raises offence from 2 to
            // 2.5.
            ResourceModifiers modifiers = new ResourceModifiers();
            modifiers.food = new Modifier(ValueType.Numeric, -100f);
            modifiers.offence = new Modifier(ValueType.Percentage, 0.25f);
            resources.Offence = 2f;
            modifiers.ApplyToResources(resources);
            Assert.Equal(0, resources.Food);
            Assert.Equal(2.5f, resources.Offence);
        }

        /// <summary>
        /// Builds a one-off modifier from a context, a variable, a value and an operation, and runs
        /// it at once.
        /// </summary>
        static void Modify(VariableContext context, string variable, ValueType type, float value, VariableOperation operation)
        {
            new VariableModifier { variableContext = context, variableName = variable, modifier = new Modifier(type, value), operation = operation }.Execute();
        }

        /// <summary>
        /// Compares floats within 0.0001; the constant hash puts every value in one bucket, so
        /// Equals decides.
        /// </summary>
        sealed class Near : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) => Math.Abs(a - b) < 0.0001f;
            public int GetHashCode(float value) => 0;
        }
    }
}
