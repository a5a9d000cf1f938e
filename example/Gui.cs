using AntWar;
using AntWar.Model;
using AntWar.Store;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The GUI prefab. Its root is saved inactive, and so is every screen but the colony's, whose
    /// Jobs tab is the one open.
    /// </summary>
    static class Gui
    {
        public static GameObject Create()
        {
            GameObject root = Node("GUI", null, false);
            AntGUI gui = root.AddComponent<AntGUI>();
            gui.With(
                ("_resourcesPanel", ResourcesPanel(root)),
                ("_colonyScreen", ColonyScreen(root)),
                ("_howToPlayTabButton", root.transform.Find("Colony/Tabs/How To Play Tab").gameObject),
                ("_simulateDayScreen", DayScreen(root)),
                ("_levelUpScreen", LevelUpScreen(root)),
                ("_battleScreen", BattleScreen(root)),
                ("_battleVictoryScreen", Outcome<BattleVictoryScreen>("Victory", root, "victorySound")),
                ("_battleRetreatScreen", Outcome<BattleRetreatScreen>("Retreat", root, "retreatSound")),
                ("_youWinScreen", YouWinScreen(root)));

            GameObject popup = Node("Message", root, false);
            popup.AddComponent<UIPanel>();
            popup.Add<AnimatedAlphaAutoReset>(("startAlpha", 0f));
            gui.With(
                ("_messagePopupRoot", popup),
                ("_messagePopupTitle", Label("Title", popup)),
                ("_messagePopupText", Label("Text", popup)),
                ("_messagePopupFullText", Label("Full Text", popup)));
            Button("Close", popup).Add<UIButtonPressActivate>(("target", popup), ("state", false));
            return root;
        }

        static ResourcePanelUpdater ResourcesPanel(GameObject root)
        {
            GameObject panel = Node("Resources", root);
            ResourcePanelUpdater updater = panel.AddComponent<ResourcePanelUpdater>();
            updater.labelFood = Label("Food", panel);
            updater.labelGems = Label("Gems", panel);
            updater.labelOffence = Label("Offence", panel);
            updater.labelDefence = Label("Defence", panel);
            updater.labelNestSize = Label("Nest", panel);
            updater.labelLevelProgress = Label("Population", panel);
            updater.labelLevel = Label("Level", panel);
            updater.progressFood = Node("Food Bar", panel).AddComponent<UISlider>();
            updater.progressNestSize = Node("Nest Bar", panel).AddComponent<UISlider>();
            updater.progressLevelProgress = Node("Population Bar", panel).AddComponent<UISlider>();
            updater.progressLevelEndTriangle = Sprite("Level End", panel, "level");
            return updater;
        }

        static ColonyScreen ColonyScreen(GameObject root)
        {
            GameObject screen = Node("Colony", root);
            GameObject startDay = Button("Start Day", screen);
            startDay.AddComponent<StartDayButton>();
            ColonyScreen colony = screen.Add<ColonyScreen>(
                ("_startDayButton", startDay),
                ("_chosenAntTypeSprite", Sprite("Ant Type Icon", screen, "head_Red")),
                ("_chosenAntTypeLabel", Label("Ant Type", screen)));

            GameObject tabs = Node("Tabs", screen);
            string[] names = { "Jobs", "Nest", "Store", "Stats", "How To Play" };
            for (int i = 0; i < names.Length; i++)
            {
                GameObject toggle = Button(names[i] + " Tab", tabs, names[i]);
                toggle.Add<UIToggle>(("group", 1));
                toggle.AddComponent<ColonyTabToggle>().tab = (ColonyTab)i;
                Node(names[i], screen, i == 0).AddComponent<ColonyTabContainer>().tab = (ColonyTab)i;
            }
            JobsTab(screen.transform.Find("Jobs").gameObject);
            NestTab(screen.transform.Find("Nest").gameObject);
            StoreTab(screen.transform.Find("Store").gameObject);
            StatsTab(screen.transform.Find("Stats").gameObject);
            Label("Text", screen.transform.Find("How To Play").gameObject,
                "Give every ant a job, then start the day. Scouts find food, nurses hatch eggs, workers dig the nest and soldiers fight.\n" +
                "Each day brings events and maybe a battle. Grow the colony to level up; spend gems in the store or to move the nest.");
            return colony;
        }

        static void JobsTab(GameObject tab)
        {
            tab.Add<JobAllocationFeedback>(
                ("_labelScoutAllocation", Label("Scouts", tab)),
                ("_labelNurseAllocation", Label("Nurses", tab)),
                ("_labelWorkerAllocation", Label("Workers", tab)),
                ("_labelSoldierAllocation", Label("Soldiers", tab)),
                ("_labelUnallocated", Label("Unallocated", tab)));
            foreach (string job in new[] { "Scout", "Nurse", "Worker", "Soldier" })
            {
                foreach (float delta in new[] { 0.05f, -0.05f })
                {
                    // No caption: the script hides a button it can't apply by turning off its sprite.
                    GameObject button = Sprite(job + (delta > 0 ? " +" : " -"), tab, delta > 0 ? "plus" : "minus").gameObject;
                    button.AddComponent<Collider>();
                    button.Add<AdjustJobAllocationButton>(("jobName", job.ToLowerInvariant()), ("delta", delta));
                }
            }
            Preset(tab, "Balanced", 0.25f, 0.25f, 0.25f, 0.25f);
            Preset(tab, "Foragers", 0.6f, 0.25f, 0.15f, 0f);
            Preset(tab, "Defenders", 0.2f, 0.2f, 0.1f, 0.5f);

            GameObject outlook = Node("Outlook", tab);
            OutlookPanelUpdater updater = outlook.AddComponent<OutlookPanelUpdater>();
            updater.labelTips = Label("Tips", outlook);
            updater.labelDate = Label("Date", outlook);
            updater.labelWeather = Label("Weather", outlook);
            GameObject temperature = Sprite("Temperature", tab, "cycle_temp_to_c").gameObject;
            temperature.AddComponent<Collider>();
            temperature.AddComponent<CycleTemperatureFormat>();
            Button("Abort", tab, "Main Menu").AddComponent<AbortCurrentGameButton>();
        }

        static void Preset(GameObject tab, string name, float scouts, float nurses, float workers, float soldiers)
        {
            AutomaticJobAllocationButton preset = Button(name, tab).AddComponent<AutomaticJobAllocationButton>();
            preset.scoutAllocation = scouts;
            preset.nurseAllocation = nurses;
            preset.workerAllocation = workers;
            preset.soldierAllocation = soldiers;
        }

        static void NestTab(GameObject tab)
        {
            GameObject popup = Node("Popup", tab, false);
            tab.Add<NestLocationSelector>(
                ("_popupRoot", popup),
                ("_popupTitleLabel", Label("Title", popup)),
                ("_popupMessageLabel", Label("Message", popup)),
                ("_popupFreePassIcon", Sprite("Free Pass", popup, "free_pass")),
                ("_popupGemCostIcon", Sprite("Gem Icon", popup, "gem")),
                ("_popupGemCostLabel", Label("Gem Cost", popup)),
                ("_popupRequiredLevelLabel", Label("Required Level", popup)),
                ("_popupAcceptButton", Button("Accept", popup, "Move").AddComponent<AcceptNestLocationTickButton>()));
            Button("Close", popup).Add<UIButtonPressActivate>(("target", popup), ("state", false));
            Sprite("Current Location Indicator", tab, "location_marker");
            foreach ((string location, string name, float x, float y) in new[] { ("yard", "Yard", -200f, 0f), ("garden", "Garden", 0f, 100f), ("forest", "Forest", 200f, 0f) })
            {
                GameObject button = Button(name, tab);
                button.transform.localPosition = new Vector3(x, y);
                button.AddComponent<NestLocationButton>().locationName = location;
            }
        }

        static void StoreTab(GameObject tab)
        {
            GameObject view = Node("Scroll View", tab);
            view.AddComponent<UIScrollView>();
            GameObject listing = Node("Listing", view);
            listing.AddComponent<UIWidget>().width = 400;
            StoreListingGenerator generator = listing.Add<StoreListingGenerator>(("_defaultItemTemplate", Host.BuildAsset(Template).GetComponent<StoreItemTemplate>()));
            VariableModifier hatch = Assets.Reward(VariableContext.Player, "HatchFactor", 0.001f);
            Entry(generator, Assets.Item("ant_supermarket", 4, "ant_supermarket"));
            Entry(generator, Assets.Item("nursery_1", 2, "nursery", 1, 1, null, hatch), Assets.Item("nursery_2", 4, "nursery", 2, 2, null, hatch), Assets.Item("nursery_3", 6, "nursery", 3, 3, null, hatch));
            Entry(generator, Assets.Item("weather_station", 5, "weather_station"));
            Entry(generator, Assets.Item("news_room", 5, "news_room", 1, 2));
            Entry(generator, Assets.Item("food_delivery", 1, "", 1, 1, null, Assets.Reward(VariableContext.Resources, "Food", 50f)));
            Entry(generator, Assets.Item("passport", 0, iapId: Assets.PassportId));
            Entry(generator, Assets.Item("gem_wormhole", 0, iapId: Assets.GemWormholeId));
        }

        static void Entry(StoreListingGenerator generator, params StoreItem[] stages)
        {
            StoreListingEntry entry = new StoreListingEntry();
            foreach (StoreItem item in stages)
            {
                entry.Stages.Add(new StoreListingEntry.Stage { Item = item });
            }
            generator.Entries.Add(entry);
        }

        static GameObject Template()
        {
            GameObject item = Node("Item");
            item.AddComponent<UIWidget>().width = 380;
            StandardStoreItemTemplate template = item.AddComponent<StandardStoreItemTemplate>();
            template.iconSprite = Sprite("Icon", item, "");
            template.stageLabel = Label("Stage", item);
            template.descriptionLabel = Label("Description", item);
            template.gemCostIcon = Sprite("Gem Icon", item, "gem");
            template.gemCostLabel = Label("Gem Cost", item);
            template.requiredPlayerLevelIcon = Sprite("Level Icon", item, "level");
            template.requiredPlayerLevelLabel = Label("Required Level", item);
            template.iapPriceLabel = Label("Price", item);
            GameObject buy = Button("Buy", item);
            buy.Add<UIButtonMessage>(("target", item), ("functionName", "OnPressPurchaseButton"));
            template.purchaseButton = buy.GetComponent<UISprite>();
            template.purchasedItemSound = Assets.Clip("purchase");
            return item;
        }

        static void StatsTab(GameObject tab)
        {
            StatusTabUpdater stats = tab.AddComponent<StatusTabUpdater>();
            stats.labelBonusFood = Label("Bonus Food", tab);
            stats.labelBonusNestSize = Label("Bonus Nest", tab);
            stats.labelBonusPopulation = Label("Bonus Population", tab);
            stats.labelBonusGems = Label("Bonus Gems", tab);
            stats.labelBattleCount = Label("Battles", tab);
            stats.labelBattleVictoryCount = Label("Victories", tab);
            stats.labelBattleRetreatCount = Label("Retreats", tab);
            stats.spriteBattledEnemy = Sprite("Enemy Icon", tab, "enemy_spider");
            stats.labelBattledEnemy = Label("Enemy", tab);
            stats.prevEnemyButton = Button("Previous Enemy", tab, "<");
            stats.prevEnemyButton.Add<UIButtonMessage>(("target", tab), ("functionName", "OnButtonPrevEnemy"));
            stats.nextEnemyButton = Button("Next Enemy", tab, ">");
            stats.nextEnemyButton.Add<UIButtonMessage>(("target", tab), ("functionName", "OnButtonNextEnemy"));
            stats.noBattlesMessage = Label("No Battles", tab, "No battles fought yet.").gameObject;
        }

        static SimulateDayScreen DayScreen(GameObject root)
        {
            GameObject screen = Node("Day", root, false);
            GameObject returnButton = Button("Return To Colony", screen);
            returnButton.AddComponent<ReturnToColonyButton>();
            SimulateDayScreen day = screen.Add<SimulateDayScreen>(
                ("_returnToColonyButton", returnButton),
                ("_feedback", Feedback(screen)),
                ("_movingAntNest", Sprite("Nest Marker", screen, "ant_hill").transform));

            GameObject today = Node("Today", screen);
            TodayPanelUpdater updater = today.AddComponent<TodayPanelUpdater>();
            updater.labelDate = Label("Date", today);
            updater.labelWeather = Label("Weather", today);
            updater.weatherIcon = Sprite("Weather Icon", today, "weather_clear");

            GameObject events = Node("Events", screen);
            for (int i = 1; i <= 5; i++)
            {
                GameObject box = Node("Event " + i, events);
                Sprite("Icon", box, "0");
                Label("Label", box);
                box.AddComponent<EventBox>();
            }
            events.Add<EventBoxManager>(("_eventIcons", Pages()));
            return day;
        }

        static LevelUpScreen LevelUpScreen(GameObject root)
        {
            GameObject screen = Node("Level Up", root, false);
            LevelUpScreen levelUp = screen.AddComponent<LevelUpScreen>();
            levelUp.levelNumberLabel = Label("Level", screen);
            levelUp.messageLabel = Label("Message", screen);
            levelUp.cheerSound = Assets.Clip("cheer");
            Continue(screen);
            return levelUp;
        }

        static BattleScreen BattleScreen(GameObject root)
        {
            GameObject screen = Node("Battle", root, false);
            Animation Animation(string name) => Sprite(name, screen, name.EndsWith("Hit") ? "hit" : "miss").gameObject.AddComponent<Animation>();
            BattleScreen battle = screen.Add<BattleScreen>(
                ("_buttonPressSound", Assets.Clip("button")),
                ("_hitSound", Assets.Clip("hit")),
                ("_missSound", Assets.Clip("miss")),
                ("_playerHitAnimation", Animation("Player Hit")),
                ("_playerMissAnimation", Animation("Player Miss")),
                ("_enemyHitAnimation", Animation("Enemy Hit")),
                ("_enemyMissAnimation", Animation("Enemy Miss")),
                ("_feedback", Feedback(screen)),
                ("_enemyIcons", Pages()),
                ("_labelColonyName", Label("Colony Name", screen)),
                ("_labelColonyHP", Label("Colony HP", screen)),
                ("_labelColonyOffence", Label("Colony Offence", screen)),
                ("_labelColonyDefence", Label("Colony Defence", screen)),
                ("_spriteEnemyIcon", Sprite("Enemy Icon", screen, "enemy_spider")),
                ("_labelEnemyName", Label("Enemy Name", screen)),
                ("_labelEnemyHP", Label("Enemy HP", screen)),
                ("_labelEnemyOffence", Label("Enemy Offence", screen)),
                ("_labelEnemyDefence", Label("Enemy Defence", screen)));
            foreach ((string name, string function) in new[] { ("Attack", "OnAttackButton"), ("Auto Battle", "OnAutoBattleButton"), ("Retreat", "OnRetreatButton") })
            {
                Button(name, screen).Add<UIButtonMessage>(("target", screen), ("functionName", function));
            }
            return battle;
        }

        /// <summary>The victory or retreat screen: a sound, the log and a button back to the day.</summary>
        static T Outcome<T>(string name, GameObject root, string soundField) where T : Component
        {
            GameObject screen = Node(name, root, false);
            T outcome = screen.Add<T>((soundField, Assets.Clip(soundField)), ("_feedback", Feedback(screen)));
            Continue(screen);
            return outcome;
        }

        static YouWinScreen YouWinScreen(GameObject root)
        {
            GameObject screen = Node("You Win", root, false);
            YouWinScreen youWin = screen.AddComponent<YouWinScreen>();
            youWin.cheerSound = Assets.Clip("cheer");
            Label("Title", screen, "Your colony rules the world. You win!");
            Button("OK", screen).Add<UIButtonMessage>(("target", screen), ("functionName", "OnButtonOk"));
            return youWin;
        }

        static void Continue(GameObject screen)
        {
            Button("Continue", screen).AddComponent<ChangeScreenButton>().screen = AntGUI.AntScreen.SimulateDay;
        }

        static FeedbackScroller Feedback(GameObject screen)
        {
            GameObject view = Node("Log View", screen);
            return new FeedbackScroller().With(("_feedbackLabel", Label("Log", view)), ("_feedbackScroller", view.AddComponent<UIScrollView>()));
        }

        static AtlasPageCollection Pages() => new AtlasPageCollection().With(("_pages", new[] { Assets.Atlas }));
    }
}
