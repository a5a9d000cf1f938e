/*
 * Builds each scene's objects in code when the host loads it. Register maps scene names to builder
 * methods. Each builder creates nodes with the Build helpers and hands the scripts field names
 * paired with values. Location scenes come from the configuration model's location list, so each
 * location in the model gets its own scene, registered under the location's name.
 */
using AntWar;
using AntWar.Model;
using AntWar.Store;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The scenes the editor saved: 0 the splash, 1 the main menu, then one per location of the
    /// model, named as the location. Every scene but the splash starts with InitGame.
    /// </summary>
    static class Scenes
    {
        /// <summary>
        /// Registration order follows the scene indexes. The splash must stay first because
        /// Session.Start loads index 0. The main menu must stay second because the splash's
        /// LoadLevelAfterDelay targets index 1.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("splash", Splash);
            Host.RegisterScene("mainmenu", MainMenu);
            foreach (LocationRecord location in Assets.Configuration.model.Locations)
            {
                // The name is read into a local so that each registered lambda builds the location
                // it was registered for.
                string name = location.Name;
                Host.RegisterScene(name, () => Location(name));
            }
        }

        static void Init() => Node("Init").Add<InitGame>(("_configurationPrefab", Assets.Configuration));

        static void Splash()
        {
            GameObject splash = Node("Splash");
            // After a 1.5 second delay the splash loads level index 1, which is the main menu.
            splash.Add<LoadLevelAfterDelay>(("_delay", 1.5f), ("_levelIndex", 1));
            Label("Title", splash, "Ant Colony");
        }

        static void MainMenu()
        {
            Init();
            Label("Title", null, "Ant Colony");
            GameObject menu = Node("Menu");
            GameObject chooser = Node("Chooser", null, false);

            // New Game's ActivateObjectsOnPress shows the chooser and hides the menu, so the
            // chooser's buttons appear after that press.
            Button("New Game", menu).Add<ActivateObjectsOnPress>(("_activate", new[] { chooser }), ("_deactivate", new[] { menu }));
            // The button is looked up again by name because the previous statement does not keep
            // the object. This puts StartGameButton on the same "New Game" object as
            // ActivateObjectsOnPress.
            menu.transform.Find("New Game").gameObject.AddComponent<StartGameButton>();
            Button("Resume", menu).AddComponent<ResumeGameButton>();
            GameObject sound = Button("Sound", menu);
            // The caption label is taken from the Caption child of the Sound button, so the audio
            // toggle works on the text shown on that same button.
            sound.Add<ToggleAudioButton>(
                ("_captionLabel", sound.transform.Find("Caption").GetComponent<UILabel>()),
                ("_audioOnLocalizedKey", "Audio.On"),
                ("_audioOnSpriteName", "sound_on"),
                ("_audioOffLocalizedKey", "Audio.Off"),
                ("_audioOffSpriteName", "sound_off"));
            GameObject temperature = Sprite("Temperature", menu, "cycle_temp_to_c").gameObject;
            temperature.AddComponent<Collider>();
            temperature.AddComponent<CycleTemperatureFormat>();
            Button("Website", menu).AddComponent<WebsiteLinkButton>().url = "https://example.com/";
            GameObject quit = Button("Quit", menu);
            // Quit carries an exclude filter for iOS and the web player; the --platform option
            // decides which platform the run reports.
            quit.Add<FilterByPlatform>(("_filterMethod", FilterByPlatform.FilterMethod.Exclude), ("_platforms", FilterByPlatform.Platform.iOS | FilterByPlatform.Platform.WebPlayer));
            quit.AddComponent<QuitApplicationButton>();
            // UIButtonKey ties Escape to this button, so "key Escape" reaches the quit button as
            // well as "press Quit".
            quit.AddComponent<UIButtonKey>().keyCode = KeyCode.Escape;
            Label("In-App Purchases", menu, "Gem wormholes and passports are in the store.").gameObject.AddComponent<FilterForIap>();

            // The two labels are created inline under the chooser and passed straight in as its
            // fields.
            chooser.Add<ChooseAntTypeSelector>(
                ("_initialChosenAntType", "Red"),
                ("_antTypeLabel", Label("Ant Type", chooser)),
                ("_descriptionLabel", Label("Description", chooser)));
            foreach (AntTypeRecord antType in Assets.Configuration.model.AntTypes)
            {
                // Each ant type gets a pressable node named after it, holding a head sprite. For
                // example, "Red" gives "Chooser/Red" with sprite head_Red.
                GameObject button = Node(antType.Name, chooser);
                button.AddComponent<Collider>();
                Sprite("Head", button, "head_" + antType.Name);
                button.AddComponent<ChooseAntTypeButton>().antTypeName = antType.Name;
            }
            Button("Play", chooser).AddComponent<AcceptChosenAntTypeButton>();
        }

        static void Location(string name)
        {
            Init();
            GameObject content = Node("Content");
            content.AddComponent<LocationContentContainer>();
            Sprite("Ground", content, "panel");

            GameObject hill = Sprite("Ant Hill", content, "ant_hill").gameObject;
            // The curve is 0 at both edges and peaks at 1 at the hill's middle, 0.5.
            hill.AddComponent<AntHillBounds>().boundingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            Node("Spawner", hill, 0.5f, 0.2f).AddComponent<WanderingAntSpawner>().wanderingAntPrefab = Assets.WanderingAnt;
            MarchingAntMovement marching = Sprite("Marching Ant", content, "ant_marching").gameObject.AddComponent<MarchingAntMovement>();
            // The marching ant's x stays between -150 and 150, a span of 300.
            marching.minimumX = -150f;
            marching.maximumX = 150f;

            GameObject sky = Node("Sky", content);
            sky.AddComponent<UIPanel>();
            sky.AddComponent<InitWeatherSystem>().weatherEffectsPrefab = Assets.WeatherEffects;
            Sprite("Dark Sky", content, "dark_sky").gameObject.AddComponent<InitializeDarkSky>();

            // Each pair is the object name and the upgrade name its ActivateForPlayerUpgrade
            // watches; for example, "Nursery" is tied to "nursery".
            foreach ((string objectName, string upgrade) in new[] { ("Supermarket", "ant_supermarket"), ("Weather Station", "weather_station"), ("Nursery", "nursery") })
            {
                GameObject building = Node(objectName, content);
                Sprite("Building", building, "building", false);
                building.AddComponent<ActivateForPlayerUpgrade>().upgradeName = upgrade;
            }
        }
    }
}
