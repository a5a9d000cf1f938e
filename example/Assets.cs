using System.Collections.Generic;
using AntWar;
using AntWar.Model;
using AntWar.Store;
using UnityEngine;
using static Example.Build;
using ValueType = AntWar.Model.ValueType;

namespace Example
{
    /// <summary>
    /// The prefabs and assets the editor saved: a blank placeholder atlas, blank clips, the game
    /// configuration with its system and GUI prefabs, the weather effects, the wandering ant and
    /// the store items.
    /// </summary>
    static class Assets
    {
        public const string PassportId = "com.selmerex.antwar.passport";
        public const string GemWormholeId = "com.selmerex.antwar.gemwormhole";

        static readonly string[] SpriteNames =
        {
            "0", "button", "plus", "minus", "panel", "bar", "ant", "ant_hill", "ant_marching", "dark_sky", "building", "gem", "level",
            "free_pass", "location", "location_marker", "sound_on", "sound_off", "cycle_temp_to_c", "cycle_temp_to_f",
            "head_Red", "head_Black", "enemy_spider", "enemy_army", "hit", "miss",
            "event_spider", "event_army", "event_queen", "event_apple", "event_flood", "event_gem", "event_tunnel",
            "weather_clear", "weather_flurries", "weather_scattered_storms", "weather_showers", "weather_partly_cloudy",
            "weather_ice_storm", "weather_snow", "weather_hail", "weather_storms", "weather_rain", "weather_cloudy",
            "clouds_dark", "clouds_fluffy", "rainbow", "lightning", "hail", "rain", "ice_storm", "snow",
            "ant_supermarket", "nursery_1", "nursery_2", "nursery_3", "weather_station", "news_room", "food_delivery",
            "passport", "gem_wormhole",
        };

        public static UIAtlas Atlas { get; private set; }
        public static GameConfiguration Configuration { get; private set; }
        public static WeatherEffects WeatherEffects { get; private set; }
        public static Transform WanderingAnt { get; private set; }

        public static void Create()
        {
            Atlas = Host.BuildAsset(() => new GameObject("Atlas")).AddComponent<UIAtlas>();
            foreach (string name in SpriteNames)
            {
                Atlas.spriteList.Add(new UISpriteData { name = name, width = 64, height = 64 });
            }
            Unibiller.RegisterItem(new PurchasableItem(PassportId, PurchaseType.NonConsumable, "$0.99"));
            Unibiller.RegisterItem(new PurchasableItem(GemWormholeId, PurchaseType.NonConsumable, "$1.99"));
            WeatherEffects = Host.BuildAsset(CreateWeatherEffects).GetComponent<WeatherEffects>();
            WanderingAnt = Host.BuildAsset(() => Sprite("Ant", null, "ant").gameObject).transform;
            WanderingAnt.gameObject.AddComponent<WanderingAntMovement>();
            Configuration = Host.BuildAsset(() => new GameObject("Configuration")).Add<GameConfiguration>(
                ("model", GameModel.Create()),
                ("gameSystemPrefab", Host.BuildAsset(CreateSystem)),
                ("guiPrefab", Host.BuildAsset(Gui.Create)),
                ("music", new AudioClip("music", 120f)),
                ("allowInAppPurchases", true));
        }

        static GameObject CreateSystem()
        {
            GameObject system = new GameObject("System");
            system.Add<EventSimulator>(
                ("_maintainColonySound", Clip("maintain_colony")),
                ("_gemVortexBonusSound", Clip("gem_vortex")),
                ("_eventSounds", System.Array.ConvertAll(new[] { "event_good", "event_bad", "event_battle", "event_neutral", "good_event_processed" }, Clip)));
            system.Add<WeatherSimulator>(("_iconSpriteNames", new[]
            {
                "weather_clear", "weather_flurries", "weather_scattered_storms", "weather_showers", "weather_partly_cloudy",
                "weather_ice_storm", "weather_snow", "weather_hail", "weather_storms", "weather_rain", "weather_cloudy",
            }));
            system.AddComponent<BattleSimulator>();
            return system;
        }

        static GameObject CreateWeatherEffects()
        {
            GameObject root = new GameObject("Weather Effects");
            string[] fields = { "_darkCloudsEffect", "_fluffyCloudsEffect", "_rainbowEffect", "_lightningEffect", "_hailEffect", "_rainEffect", "_iceStormEffect", "_snowEffect" };
            string[] sprites = { "clouds_dark", "clouds_fluffy", "rainbow", "lightning", "hail", "rain", "ice_storm", "snow" };
            WeatherEffects effects = root.AddComponent<WeatherEffects>();
            for (int i = 0; i < fields.Length; i++)
            {
                effects.With((fields[i], Sprite(sprites[i], root, sprites[i], false).gameObject));
            }
            return root;
        }

        public static AudioClip Clip(string name) => new AudioClip(name);

        /// <summary>A store item prefab; its name keys its text in the localization file.</summary>
        public static StoreItem Item(string name, int gemCost, string upgrade = "", int level = 1, int requiredLevel = 1, string iapId = null, params VariableModifier[] rewards)
        {
            GameObject gameObject = Host.BuildAsset(() => new GameObject(name));
            StoreItem item = gameObject.Add<StoreItem>(("_iconAtlas", Atlas));
            item.GemCost = gemCost;
            item.UpgradeName = upgrade;
            item.Level = level;
            item.RequiredPlayerLevel = requiredLevel;
            item.IapPurchasableId = iapId;
            if (rewards.Length > 0)
            {
                gameObject.Add<VariableModifierRewarder>(("_variableModifiers", new List<VariableModifier>(rewards)));
            }
            return item;
        }

        public static VariableModifier Reward(VariableContext context, string variable, float value)
        {
            return new VariableModifier { variableContext = context, variableName = variable, modifier = new Modifier(ValueType.Numeric, value), operation = VariableOperation.Increment };
        }
    }
}
