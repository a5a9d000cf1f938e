/*
 * Drives the whole game through the Play harness the way a player would: each test opens a Play,
 * sends it text commands such as press, hold, wait, show, pause and quit, then checks scene
 * objects found by path with Play.Active, Play.Text and Play.Find. It also checks the harness's
 * Output and Log text and live state on Game and Player.Current. Each Play is disposed at the end
 * of its test, and two tests open a second Play on the first one's DataPath to see what a saved
 * game brings back. Between commands, tests change model records or player fields to force a
 * battle, a level up, fixed weather or a win instead of waiting on chance.
 */
using System;
using System.IO;
using AntWar;
using AntWar.Model;
using AntWar.Store;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>One test a job of the game, driven from the start as a player would.</summary>
    public class JobTests
    {
        /// <summary>
        /// Scene paths are built from these prefixes: the colony screen sits under the GUI clone,
        /// and the jobs panel and store listing hang off it.
        /// </summary>
        const string Colony = "GUI(Clone)/Colony/";
        const string Jobs = Colony + "Jobs/";
        const string Listing = Colony + "Store/Scroll View/Listing/";

        /// <summary>
        /// The splash scene must load before the main menu, and the music, the biller and its
        /// initialiser must all be running once the menu shows.
        /// </summary>
        [Fact]
        public void LaunchShowsTheSplashThenTheMainMenuWithMusicAndTheBiller()
        {
            using Play play = new Play();
            Assert.StartsWith("scene: splash\nscene: mainmenu\n", play.Output.ToString());
            Assert.True(Play.Active("Menu/New Game"));
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            Assert.Equal("music", music.clip.name);
            Assert.True(music.isPlaying);
            Assert.True(Unibiller.Initialised);
            Assert.True(UnibillInitializer.IsReady);
        }

        [Fact]
        public void ChoosingAnAntTypeShowsItsNameAndDescriptionAndScalesItsButton()
        {
            using Play play = new Play();
            // Red is the preselected ant type before the player makes any choice.
            play.Do("press New Game");
            Assert.Equal("Red", Play.Text("Chooser/Ant Type"));
            play.Do("press Black");
            Assert.Equal("Black", Play.Text("Chooser/Ant Type"));
            Assert.Equal(Game.Model.AntTypes.Lookup("Black").Description, Play.Text("Chooser/Description"));
            // The chosen type's head is drawn at full scale, while the type not chosen shrinks to
            // 0.7.
            Assert.Equal(1f, Play.Find("Chooser/Black/Head").transform.localScale.x);
            Assert.Equal(0.7f, Play.Find("Chooser/Red/Head").transform.localScale.x);
        }

        [Fact]
        public void ANewGameOpensTheYardWithHowToPlayTheResourcesAndTheOutlook()
        {
            using Play play = new Play();
            play.Do("press New Game", "press Black");
            // A quick tap brings NGUI's press and release in one frame; the game starts once.
            Play.Find("Play").SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            Play.Find("Play").SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            // The short wait lets the level load; exactly one AntType log line then shows that the
            // doubled press started a single game.
            play.Do("wait 0.1");
            Assert.Single(play.Log.ToString().Split('\n'), line => line.Contains("Player:AntType:Black"));
            Assert.Equal("yard", Application.loadedLevelName);
            Assert.True(Play.Find(Colony + "Tabs/How To Play Tab").GetComponent<UIToggle>().value);
            Assert.True(Play.Active(Colony + "How To Play/Text"));
            Assert.Equal("Black", Play.Text(Colony + "Ant Type"));
            // Level 1 caps the colony at 100, so the label reads the current count over 100.
            Assert.Equal(Player.Current.Resources.Population + " / 100 ants", Play.Text("GUI(Clone)/Resources/Population"));
            Assert.Equal("Level 1", Play.Text("GUI(Clone)/Resources/Level"));
            play.Do("press Jobs Tab");
            Assert.StartsWith("Day 1: ", Play.Text(Jobs + "Outlook/Date"));
            // The forecast is a whole temperature, possibly negative, followed by a lower-case sky
            // name.
            Assert.Matches(@"^Forecast: -?\d+°F, [a-z ]+$", Play.Text(Jobs + "Outlook/Weather"));
            Assert.NotEmpty(Play.Text(Jobs + "Outlook/Tips"));
        }

        [Fact]
        public void JobButtonsRepeatWhileHeldAndStartDayNeedsEveryAntAtWork()
        {
            using Play play = new Play();
            // NewGame returns the Play, so commands chain onto it; with every ant placed in a job,
            // Start Day shows and the unallocated warning is off.
            play.NewGame().Do("press Jobs Tab");
            Assert.True(Play.Active(Colony + "Start Day"));
            Assert.False(Play.Find(Jobs + "Unallocated").GetComponent<UILabel>().enabled);

            // Holding Scout minus for 1.5 seconds repeats the button, dropping scouts to 45% and
            // leaving 15% of the colony without a job, which hides Start Day.
            play.Do("hold Scout - 1.5");
            Assert.Equal("45%", Play.Text(Jobs + "Scouts"));
            Assert.Equal("15% of population still need jobs!", Play.Text(Jobs + "Unallocated"));
            Assert.True(Play.Find(Jobs + "Unallocated").GetComponent<UILabel>().enabled);
            Assert.False(Play.Active(Colony + "Start Day"));

            // The Defenders preset hands out the whole colony as 20, 20, 10 and 50 percent, so
            // nothing is left unallocated and Start Day comes back.
            play.Do("press Defenders");
            Assert.Equal(new[] { "20%", "20%", "10%", "50%" }, Array.ConvertAll(new[] { "Scouts", "Nurses", "Workers", "Soldiers" }, job => Play.Text(Jobs + job)));
            Assert.True(Play.Active(Colony + "Start Day"));
            // With every share already given out, Soldier plus cannot be pressed: the press is
            // reported as refused and the show listing leaves it out.
            play.Do("press Soldier +", "show");
            Assert.Contains("can't be pressed now", play.Output.ToString());
            Assert.DoesNotContain(Jobs + "Soldier +", play.Output.ToString());
        }

        [Fact]
        public void EachColonyTabShowsItsOwnContainer()
        {
            using Play play = new Play();
            play.NewGame();
            // The array order must match the ColonyTab values, because a tab's index is cast
            // straight to the enum.
            string[] tabs = { "Jobs", "Nest", "Store", "Stats", "How To Play" };
            foreach (string tab in tabs)
            {
                play.Do("press " + tab + " Tab");
                Assert.Equal((ColonyTab)Array.IndexOf(tabs, tab), Game.GUI.ColonyScreen.SelectedTab);
                // For every pressed tab, only its own container is active and only its own toggle
                // is on.
                foreach (string other in tabs)
                {
                    Assert.Equal(other == tab, Play.Active(Colony + other));
                    Assert.Equal(other == tab, Play.Find(Colony + "Tabs/" + other + " Tab").GetComponent<UIToggle>().value);
                }
            }
        }

        [Fact]
        public void ADayRunsItsEventsThenReturnsToTheNextDayWithNewWeather()
        {
            using Play play = new Play(seed: 2);
            play.NewGame(events: true).Do("press Jobs Tab");
            // Seed 2 fixes the random rolls; battle events get chance zero so no fight cuts into
            // the day, while every other event gets an even chance.
            foreach (EventRecord e in Game.Model.Events)
            {
                e.chance = e.IsBattleEvent ? 0f : 0.5f;
            }
            // Start Day switches to the day view over the ant hill, and Return To Colony stays
            // hidden until the day is over.
            play.Do("press Start Day");
            Assert.True(Play.Active("GUI(Clone)/Day"));
            Assert.True(Play.Active("Content/Ant Hill"));
            Assert.False(Play.Active("GUI(Clone)/Day/Return To Colony"));
            WeatherSimulator weather = Game.WeatherSimulator;
            // The weather icon and the sky name both come from the simulator's sky type for today.
            Assert.Equal(weather.LookupIcon(weather.SkyType), Play.Find("GUI(Clone)/Day/Today/Weather Icon").GetComponent<UISprite>().spriteName);
            Assert.EndsWith(Localization.LocalizeNthInArray("Sky.Name", (int)weather.SkyType), Play.Text("GUI(Clone)/Day/Today/Weather"));

            // Six seconds is enough for the day to finish and to log its events and the food
            // eaten.
            play.Do("wait 6");
            Assert.True(Play.Active("GUI(Clone)/Day/Events/Event 1"));
            Assert.Equal(Game.EventSimulator.LoggedEvents[0].Name, Play.Text("GUI(Clone)/Day/Events/Event 1/Label").Split('\n')[0]);
            Assert.Contains("The colony ate ", Play.Text("GUI(Clone)/Day/Log View/Log"));

            // Each month is reset and then pinned to 50°F with certain cloud and certain
            // precipitation, so whichever day comes next is rainy and dark.
            foreach (WeatherRecord month in Game.Model.Weather)
            {
                month.Reset();
                month.MinTemp = month.MaxTemp = 50f;
                month.CloudyChance = month.PrecipitationChance = 1f;
            }
            // Returning to the colony moves on to day 2 and shows the outlook again.
            play.Do("press Return To Colony");
            Assert.True(Play.Active(Jobs + "Outlook"));
            Assert.Equal(2, Game.Current.DayNumber);
            Assert.StartsWith("Day 2: ", Play.Text(Jobs + "Outlook/Date"));
            // The pinned weather shows as rain, with its effect and the dark sky, while the dark
            // clouds effect stays off.
            play.Do("press Start Day");
            Assert.Equal("50°F, rain", Play.Text("GUI(Clone)/Day/Today/Weather"));
            Assert.True(Play.Active("Content/Sky/Weather Effects(Clone)/rain"));
            Assert.True(Play.Active("Content/Dark Sky"));
            Assert.False(Play.Active("Content/Sky/Weather Effects(Clone)/clouds_dark"));
        }

        [Fact]
        public void ABattleGivesAdviceAndAVictoryLeadsBackToTheDay()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            // The first event is the spider battle; making it certain brings up the battle screen
            // 1.2 seconds into the day.
            Game.Model.Events[0].chance = 1f;
            play.Do("press Start Day", "wait 1.2");
            Assert.True(Play.Active("GUI(Clone)/Battle"));
            Assert.Equal("Spider", Play.Text("GUI(Clone)/Battle/Enemy Name"));
            // The battle log opens with the simulator's own advice.
            Assert.Contains(Game.BattleSimulator.GetAdvice().message, Play.Text("GUI(Clone)/Battle/Log View/Log"));

            BattleSimulator battle = Game.BattleSimulator;
            // Dropping the enemy to its minimum hit points lets a single Attack win.
            battle.EnemyHitPoints = battle.EnemyMinimumHitPoints;
            play.Do("press Attack", "wait 0.5");
            Assert.True(Play.Active("GUI(Clone)/Victory"));
            Assert.Contains("The spider scuttles away!\n+20 Food", Play.Text("GUI(Clone)/Victory/Log View/Log"));
            Assert.Equal(1, Player.Current.BattleVictoryCount);

            // After Continue, the interrupted day resumes and runs to its end.
            play.Do("press Continue", "wait 6");
            Assert.True(Play.Active("GUI(Clone)/Day/Return To Colony"));
            Assert.Contains("The colony ate ", Play.Text("GUI(Clone)/Day/Log View/Log"));
        }

        [Fact]
        public void GrowingPastTheLevelMaximumShowsTheLevelUpScreenAndAppliesItsModifiers()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            Player player = Player.Current;
            // The hatch factor is read before the day so that the level 2 bonus can be measured.
            float hatchFactor = player.HatchFactor;
            // 100 is the level 1 maximum, so the day's growth pushes the colony past it.
            player.Resources.Population = 100;
            play.Do("press Start Day", "wait 6");
            Assert.True(Play.Active("GUI(Clone)/Level Up"));
            Assert.Equal("2", Play.Text("GUI(Clone)/Level Up/Level"));
            Assert.Equal("Your colony outgrew its first tunnels!\n\nNurses hatch more eggs.", Play.Text("GUI(Clone)/Level Up/Message"));
            // Level 2 adds 0.075 to the hatch factor; comparing to five decimal places absorbs
            // float error.
            Assert.Equal(hatchFactor + 0.075f, player.HatchFactor, 5);
            play.Do("press Continue");
            Assert.True(Play.Active("GUI(Clone)/Day/Return To Colony"));
        }

        [Fact]
        public void AColonyLeftWithoutScoutsAndNursesDiesOutDropsALevelAndStartsAgainAtTheYard()
        {
            using Play play = new Play(seed: 5);
            play.NewGame(events: true).Do("press Jobs Tab");
            Player player = Player.Current;
            // Days are played until the colony reaches level 2, so the Game Over has a level to
            // drop from; the fifteen-day cap ends a run that never levels up.
            for (int day = 0; day < 15 && player.Level.LevelNumber < 2; day++)
            {
                PlayADay(play);
            }
            // Every ant is made a worker, which leaves no scouts or nurses, and then the nest
            // moves to the garden.
            play.Do("hold Scout - 6", "hold Nurse - 3", "hold Worker + 8", "press Nest Tab", "press Garden", "press Accept");
            Assert.Equal("garden", Application.loadedLevelName);
            Assert.Equal(new[] { 0, 0, player.Resources.Population, 0 }, new[] { player.ScoutAntCount, player.NurseAntCount, player.WorkerAntCount, player.SoldierAntCount });
            // Days go on until the Game Over popup appears, with a thirty-day cap.
            for (int day = 0; day < 30 && !Play.Active("GUI(Clone)/Message"); day++)
            {
                PlayADay(play);
            }
            Assert.Equal("Game Over", Play.Text("GUI(Clone)/Message/Title"));
            Assert.EndsWith("You drop to level 1 from level 2.", Play.Text("GUI(Clone)/Message/Text"));
            Assert.Equal(1, player.Level.LevelNumber);
            // After the die-out the colony starts again at level 1 with between 60 and 70 ants,
            // back in the yard.
            Assert.InRange(player.Resources.Population, 60, 70);
            Assert.Equal("yard", Application.loadedLevelName);
            Assert.True(Play.Active("Content/Ant Hill"));
            play.Do("press Close");
            Assert.False(Play.Active("GUI(Clone)/Message"));
        }

        /// <summary>A day as a player plays it, fighting each battle, up to a Game Over popup.</summary>
        static void PlayADay(Play play)
        {
            // The list covers the screens a day may raise: Auto Battle and Continue for a fight
            // and its result, further Continues for a level up, and then the return to the colony.
            foreach (string command in new[] { "press Start Day", "wait 6", "press Auto Battle", "wait 5", "press Continue", "wait 6", "press Continue", "press Continue", "press Return To Colony" })
            {
                // Each step runs only while no Message popup is open, so a Game Over stops the
                // rest of the day's commands.
                if (!Play.Active("GUI(Clone)/Message"))
                {
                    play.Do(command);
                }
            }
        }

        [Fact]
        public void ReachingTheWinningCountShowsYouWinAndOkReturnsToTheMainMenu()
        {
            using Play play = new Play();
            play.NewGame().Do("press Jobs Tab");
            // Reaching the model's winning ant count during the day brings up the You Win screen.
            Player.Current.Resources.Population = Game.Model.WinningAntCount;
            play.Do("press Start Day", "wait 6");
            Assert.True(Play.Active("GUI(Clone)/You Win"));
            play.Do("press OK");
            Assert.Equal("mainmenu", Application.loadedLevelName);
            // After a win there is no game to resume, so the menu offers New Game.
            Assert.False(Game.CanResumePersisted);
            Assert.True(Play.Active("Menu/New Game"));
        }

        [Fact]
        public void MovingTheNestSpendsTheGemsAndLoadsTheLocation()
        {
            using Play play = new Play();
            play.NewGame().Do("press Nest Tab");
            // Places with a route from the yard are drawn white; the others are tinted.
            Assert.Equal(Color.white, Play.Find(Colony + "Nest/Garden").GetComponent<UISprite>().color);
            Assert.NotEqual(Color.white, Play.Find(Colony + "Nest/Forest").GetComponent<UISprite>().color);
            int gems = Player.Current.Resources.Gems;

            play.Do("press Garden");
            Assert.Equal("Move the nest to The Garden?", Play.Text(Colony + "Nest/Popup/Title"));
            // Moving to the garden costs three gems.
            Assert.Equal("3", Play.Text(Colony + "Nest/Popup/Gem Cost"));
            play.Do("press Accept");
            Assert.Equal("garden", Application.loadedLevelName);
            Assert.Equal("garden", Game.Current.Location.Name);
            Assert.Equal(gems - 3, Player.Current.Resources.Gems);
            Assert.False(Play.Active(Colony + "Nest/Popup"));
            // After the move, the current-location marker sits on the garden button.
            Assert.Equal(Play.Find(Colony + "Nest/Garden").transform.position, Play.Find(Colony + "Nest/Current Location Indicator").transform.position);
        }

        [Fact]
        public void TheStoreSellsForGemsStepsThroughStagesAndShowsBoughtUpgrades()
        {
            using Play play = new Play();
            play.NewGame();
            // An entry with no stages yet presents nothing, and the entries after it still show.
            Game.GUI.GetComponentsInChildren<StoreListingGenerator>(true)[0].Entries.Insert(0, new StoreListingEntry());
            play.Do("press Store Tab");
            Player player = Player.Current;
            int gems = player.Resources.Gems;
            float hatchFactor = player.HatchFactor;
            // Item 4 needs a higher level than the player has, so its level label is red; item 6
            // is hidden unless the platform lists in-app items.
            Assert.Equal(new Color(1f, 0f, 0f), Play.Find(Listing + "Item(Clone)#4/Required Level").GetComponent<UILabel>().color);
            Assert.False(Play.Active(Listing + "Item(Clone)#6"));

            // The short wait lets the purchase finish; nursery stage 1 costs two gems and adds
            // 0.001 to the hatch factor, and the listing moves on to stage 2.
            play.Do("press Item(Clone)#2/Buy", "wait 0.3");
            Assert.Equal(gems - 2, player.Resources.Gems);
            Assert.True(player.HasUpgrade("nursery", 1));
            Assert.Equal(hatchFactor + 0.001f, player.HatchFactor, 5);
            Assert.Equal("Stage 2", Play.Text(Listing + "Item(Clone)#2/Stage"));
            Assert.Equal("nursery_2", Play.Find(Listing + "Item(Clone)#2/Icon").GetComponent<UISprite>().spriteName);

            // The supermarket can be bought only once, so its Buy button goes away; its building
            // then stands in the day scene, while the unbought weather station's does not.
            play.Do("press Item(Clone)#1/Buy", "wait 0.3");
            Assert.True(player.HasUpgrade("ant_supermarket"));
            Assert.False(Play.Active(Listing + "Item(Clone)#1/Buy"));
            play.Do("press Jobs Tab", "press Start Day");
            Assert.True(Play.Active("Content/Supermarket/Building"));
            Assert.False(Play.Active("Content/Weather Station/Building"));
        }

        [Fact]
        public void InAppItemsAreListedOnAndroidAndTheStoreAnswersUnpaid()
        {
            using Play play = new Play(platform: RuntimePlatform.Android);
            play.NewGame().Do("press Store Tab");
            Assert.Equal("$0.99", Play.Text(Listing + "Item(Clone)#6/Price"));
            // The store answers unpaid, so no purchase is counted and the Buy button stays.
            play.Do("press Item(Clone)#6/Buy", "wait 0.3");
            Assert.Contains("not possible here", play.Log.ToString());
            Assert.Equal(0, Unibiller.GetPurchaseCount("com.selmerex.antwar.passport"));
            Assert.True(Play.Active(Listing + "Item(Clone)#6/Buy"));
        }

        [Fact]
        public void TheStatsTabCountsBattlesAndBrowsesTheEnemiesFought()
        {
            using Play play = new Play();
            play.NewGame().Do("press Stats Tab");
            // Before any battle, the stats show the No Battles note and a count of zero.
            Assert.True(Play.Active(Colony + "Stats/No Battles"));
            Assert.Equal("0", Play.Text(Colony + "Stats/Battles"));
            // The battle records are written directly, and the short wait lets the tab refresh.
            Player.Current.BattledEnemyIds.Add(1);
            Player.Current.BattledEnemyIds.Add(2);
            Player.Current.BattleVictoryCount = 2;
            Player.Current.BonusResources.Population = 3;
            play.Do("wait 0.1");
            Assert.False(Play.Active(Colony + "Stats/No Battles"));
            Assert.Equal("2", Play.Text(Colony + "Stats/Victories"));
            Assert.Equal("3", Play.Text(Colony + "Stats/Bonus Population"));
            Assert.Equal("Spider", Play.Text(Colony + "Stats/Enemy"));
            // Next Enemy steps through the enemies fought and wraps back to the first.
            play.Do("press Next Enemy");
            Assert.Equal("Red Army", Play.Text(Colony + "Stats/Enemy"));
            Assert.Equal("enemy_army", Play.Find(Colony + "Stats/Enemy Icon").GetComponent<UISprite>().spriteName);
            play.Do("press Next Enemy");
            Assert.Equal("Spider", Play.Text(Colony + "Stats/Enemy"));
        }

        [Fact]
        public void MuteAndTheTemperatureUnitChangeWhatIsShownAndAreKept()
        {
            using Play play = new Play();
            // Sound toggles mute on every audio source and swaps the caption and the sprite.
            play.Do("press Sound");
            Assert.Equal("Sound off", Play.Text("Menu/Sound/Caption"));
            Assert.Equal("sound_off", Play.Find("Menu/Sound").GetComponent<UISprite>().spriteName);
            Assert.All(GameObject.Find("Audio").GetComponents<AudioSource>(), source => Assert.True(source.mute));
            // Sound is turned back on; Temperature switches to Celsius, and its sprite then points
            // to the next unit, Fahrenheit.
            play.Do("press Sound", "press Temperature");
            Assert.Equal("cycle_temp_to_f", Play.Find("Menu/Temperature").GetComponent<UISprite>().spriteName);
            play.NewGame().Do("press Jobs Tab");
            Assert.Matches(@"^Forecast: -?\d+°C", Play.Text(Jobs + "Outlook/Weather"));
            // Quitting writes the preferences file as tab-separated key and value lines, with the
            // temperature format stored as 1.
            play.Do("quit");
            Assert.Contains("com.antwar.temperatureFormat\t1\n", File.ReadAllText(Path.Combine(play.DataPath, "prefs.txt")));
        }

        [Fact]
        public void PausingSavesTheGameAndTheNextStartResumesIt()
        {
            using Play play = new Play();
            // Pause saves the game after the Defenders preset has set soldiers to 50%.
            play.NewGame().Do("press Jobs Tab", "press Defenders", "pause");
            int population = Player.Current.Resources.Population;
            int offence = Player.Current.TotalColonyOffence;
            using Play next = new Play(seed: 9, dataPath: play.DataPath);
            // When a saved game exists, the menu shows Resume instead of New Game.
            Assert.False(Play.Active("Menu/New Game"));
            next.Do("press Resume", "press Jobs Tab");
            Assert.Equal("yard", Application.loadedLevelName);
            Assert.Equal("50%", Play.Text(Jobs + "Soldiers"));
            Assert.Equal(population, Player.Current.Resources.Population);
            Assert.Equal(offence.ToString(), Play.Text("GUI(Clone)/Resources/Offence"));
        }

        [Fact]
        public void AbortReturnsToTheMainMenuWhereEscapeQuitsAndTheWebsiteOpens()
        {
            using Play play = new Play();
            // Abort drops the saved game and returns to the main menu.
            play.NewGame().Do("press Jobs Tab", "press Abort");
            Assert.Equal("mainmenu", Application.loadedLevelName);
            Assert.False(Game.CanResumePersisted);
            // The website press shows up only as an OpenURL line in the log.
            play.Do("press Website");
            Assert.Contains("OpenURL: https://example.com/", play.Log.ToString());
            // Escape on the main menu makes the host quit.
            play.Do("key Escape");
            Assert.True(Host.HasQuit);
        }
    }
}
