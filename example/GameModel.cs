using AntWar.Model;
using UnityEngine;
using ValueType = AntWar.Model.ValueType;

namespace Example
{
    /// <summary>
    /// The game's rules asset, filled through the model's own calls as the editor tools did.
    /// </summary>
    static class GameModel
    {
        public static AntSystemModel Create()
        {
            AntSystemModel model = ScriptableObject.CreateInstance<AntSystemModel>();
            model.WinningAntCount = 350;
            model.UpkeepDebtMultiplier = 0.5f;

            model.AntTypes.Add(new AntTypeRecord("Red") { Description = "Fierce red ants: quick to fight, slow to grow." });
            model.AntTypes.Add(new AntTypeRecord("Black") { Description = "Patient black ants: hard workers with a big appetite." });

            LocationRecord yard = Location(model, "yard", "The Yard", "A patch of lawn behind the house.", 1, 0);
            LocationRecord garden = Location(model, "garden", "The Garden", "Soft soil and plenty of fallen fruit.", 1, 3);
            LocationRecord forest = Location(model, "forest", "The Forest", "Deep leaf litter, and spiders everywhere.", 2, 4);
            yard.MarkCanTravelTo(garden);
            garden.MarkCanTravelTo(yard);
            garden.MarkCanTravelTo(forest);
            forest.MarkCanTravelTo(garden);

            Level(model, 100, "Your colony outgrew its first tunnels!", LevelUp(VariableContext.Player, "HatchFactor", 0.075f, "Nurses hatch more eggs."));
            Level(model, 130, "Your colony is a force in the neighbourhood!", LevelUp(VariableContext.Resources, "Gems", 2f, "+2 gems."));
            Level(model, 170, "Your colony rules the garden!", LevelUp(VariableContext.Player, "ForageFactor", 0.01f, "Scouts find more food."));
            Level(model, 220, "Your colony is the talk of the forest!", LevelUp(VariableContext.Player, "DigFactor", 0.005f, "Workers dig faster."));
            Level(model, 280, "Your colony is nearly an empire!", LevelUp(VariableContext.Resources, "Gems", 3f, "+3 gems."));
            Level(model, 350, "Your colony is an empire!");

            float[] low = { 20, 24, 35, 45, 55, 64, 70, 68, 60, 48, 38, 26 };
            for (int month = 1; month <= 12; month++)
            {
                WeatherRecord weather = model.Weather.Lookup(month);
                weather.MinTemp = low[month - 1];
                weather.MaxTemp = low[month - 1] + 20f;
                weather.ExtremeHighTemp = 12f;
                weather.ExtremeLowTemp = 12f;
                weather.ExtremeHighChance = month >= 6 && month <= 8 ? 0.2f : 0.05f;
                weather.ExtremeLowChance = month <= 2 || month == 12 ? 0.2f : 0.05f;
                weather.PartlyCloudyChance = 0.3f;
                weather.CloudyChance = 0.3f;
                weather.PrecipitationChance = 0.4f;
            }

            EnemyRecord spider = new EnemyRecord(1) { Name = "Spider", DefeatMessage = "The spider scuttles away!", Tags = new[] { "bug" } };
            spider.spriteName = "enemy_spider";
            // A fixed size, as rolled from a dying colony a spider could start with no hit points.
            spider.initialHitPoints = new DeltaValue(5f, 2f);
            spider.defeatHitPointPercentage = 0.25f;
            spider.attack = new DeltaValue(4f, 2f);
            spider.defence = 0.2f;
            spider.resourceModifiers.food = new Modifier(ValueType.Numeric, 20f);
            spider.resourceModifiers.gems = new Modifier(ValueType.Numeric, 1f);
            model.Enemies.Add(spider);

            EnemyRecord army = new EnemyRecord(2) { Name = "Red Army", DefeatMessage = "The red army is routed!", Tags = new[] { "army" } };
            army.spriteName = "enemy_army";
            army.initialHitPoints = new DeltaValue(ValueType.Percentage, 0.5f, ValueType.Percentage, 0.1f);
            army.defeatHitPointPercentage = 0.5f;
            army.defence = 0.5f;
            army.resourceModifiers.population = new Modifier(ValueType.Percentage, 0.1f);
            army.resourceModifiers.gems = new Modifier(ValueType.Numeric, 2f);
            model.Enemies.Add(army);

            EventRecord spiderAttack = Event(model, "A spider attacks the colony!", 0.08f, "event_battle", "event_spider");
            spiderAttack.enemyId = 1;
            EventRecord armyAttack = Event(model, "An army of red ants marches in!", 0.05f, "event_battle", "event_army");
            armyAttack.enemyId = 2;
            Event(model, "The queen lays a clutch of eggs.", 0.2f, "event_good", "event_queen").resourceModifiers.population = new Modifier(ValueType.Percentage, 0.06f);
            Event(model, "Scouts find a fallen apple.", 0.05f, "event_good", "event_apple").resourceModifiers.food = new Modifier(ValueType.Numeric, 10f);
            EventRecord flood = Event(model, "Heavy rain floods a tunnel.", 0.15f, "event_bad", "event_flood");
            flood.resourceModifiers.nest = new Modifier(ValueType.Percentage, -0.1f);
            flood.resourceModifiers.population = new Modifier(ValueType.Numeric, -3f);
            Event(model, "A shiny gem turns up in the dirt.", 0.05f, "event_gem", "event_gem").resourceModifiers.gems = new Modifier(ValueType.Numeric, 1f);
            // The one lasting bonus grows the nest, not the colony, so a colony that finds no food
            // starves out.
            EventRecord tunnel = Event(model, "Workers break into an old mole tunnel.", 0.1f, "event_good", "event_tunnel");
            tunnel.lifetimeBonus = true;
            tunnel.resourceModifiers.nest = new Modifier(ValueType.Numeric, 5f);

            // Every record of every store scales every event; the army stays away at level 1, the
            // forest draws spiders and rain brings floods.
            foreach (EventChanceModifierRecord record in Records(model))
            {
                record.EventChanceModifiers = new float[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f };
            }
            model.Levels.Lookup(1).EventChanceModifiers[1] = 0f;
            forest.EventChanceModifiers[0] = 2f;
            model.Skies.Lookup(SkyType.Rain).EventChanceModifiers[4] = 2f;
            return model;
        }

        static System.Collections.Generic.IEnumerable<EventChanceModifierRecord> Records(AntSystemModel model)
        {
            foreach (EventChanceModifierRecord record in model.Locations) yield return record;
            foreach (EventChanceModifierRecord record in model.Levels) yield return record;
            foreach (EventChanceModifierRecord record in model.AntTypes) yield return record;
            foreach (EventChanceModifierRecord record in model.Skies) yield return record;
            foreach (EventChanceModifierRecord record in model.Seasons) yield return record;
        }

        static LocationRecord Location(AntSystemModel model, string name, string displayName, string description, int requiredLevel, int gemCost)
        {
            LocationRecord location = new LocationRecord(name) { DisplayName = displayName, Description = description, RequiredLevel = requiredLevel, GemCost = gemCost };
            model.Locations.Add(location);
            return location;
        }

        static void Level(AntSystemModel model, int maximumPopulation, string message, params LevelUpModifier[] modifiers)
        {
            LevelRecord level = model.Levels.Add(maximumPopulation);
            level.LevelUpMessage = message;
            level.levelUpModifiers.AddRange(modifiers);
        }

        static LevelUpModifier LevelUp(VariableContext context, string variable, float value, string message)
        {
            return new LevelUpModifier { variableContext = context, variableName = variable, modifier = new Modifier(ValueType.Numeric, value), operation = VariableOperation.Increment, message = message };
        }

        static EventRecord Event(AntSystemModel model, string name, float chance, string sound, string icon)
        {
            EventRecord record = model.AddEvent(name);
            record.chance = chance;
            record.soundName = sound;
            record.iconSpriteName = icon;
            return record;
        }
    }
}
