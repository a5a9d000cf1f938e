/*
 * Exercises the model's stores on a bare AntSystemModel made with ScriptableObject.CreateInstance,
 * with no running game, and the AntWarPrefs helpers against a fresh data folder. The stores are
 * kept in step with each other: adding an event widens the chance modifiers of every record that
 * weighs events, level bounds follow from the order of the levels, and routes live on each
 * location. Preferences are written, saved, and then read back after Host.Reset points at the same
 * folder again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AntWar;
using AntWar.Model;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The model's own calls, as the editor tools made them, and the preference helpers.</summary>
    public class ModelTests
    {
        [Fact]
        public void AddingAnEventGrowsTheModifiersOfEveryStore()
        {
            // Every record kind that weighs events gets one modifier slot per event, so two events
            // give arrays of length two; the fixed sky and season stores are already filled when
            // the model is created.
            AntSystemModel model = ScriptableObject.CreateInstance<AntSystemModel>();
            model.AntTypes.Add(new AntTypeRecord("Red"));
            model.Locations.Add(new LocationRecord("yard"));
            model.Levels.Add(50);
            model.AddEvent("first");
            model.AddEvent("second").chance = 0.5f;

            List<EventChanceModifierRecord> records = new List<EventChanceModifierRecord> { model.AntTypes[0], model.Locations[0], model.Levels[0] };
            records.AddRange(model.Skies);
            records.AddRange(model.Seasons);
            Assert.All(records, record => Assert.Equal(2, record.EventChanceModifiers.Length));
            Assert.Equal("second", model.Events[1].Name);
            // The job list is indexed by AntJobId, so its order must match the enum.
            Assert.Equal(new[] { "Scout", "Nurse", "Worker", "Soldier" }, Array.ConvertAll(new[] { AntJobId.Scout, AntJobId.Nurse, AntJobId.Worker, AntJobId.Soldier }, job => model.AntJobs[(int)job].Name));
        }

        [Fact]
        public void LevelsAreNumberedInOrderAndFoundByPopulation()
        {
            AntSystemModel model = ScriptableObject.CreateInstance<AntSystemModel>();
            // Each added number is a level's maximum population, and each level starts one above
            // the one before it: these give up to 50, then 51 to 100, then 101 to 200.
            model.Levels.Add(50);
            model.Levels.Add(100);
            model.Levels.Add(200);
            Assert.Equal(1, model.Levels.LookupByPopulation(50).LevelNumber);
            Assert.Equal(2, model.Levels.LookupByPopulation(51).LevelNumber);
            Assert.Equal(101, model.Levels.Lookup(3).MinimumPopulation);
            // A population above every level falls into the last level, and adding a maximum that
            // already exists throws.
            Assert.Equal(3, model.Levels.LookupByPopulation(5000).LevelNumber);
            Assert.Throws<InvalidOperationException>(() => model.Levels.Add(100));

            // Dropping the first level renumbers the rest from 1; the old level 2 keeps its
            // maximum of 100, and the next level's lower bound stays 101.
            model.Levels.Remove(1);
            Assert.Equal(new[] { 1, 2 }, new[] { model.Levels[0].LevelNumber, model.Levels[1].LevelNumber });
            Assert.Equal(100, model.Levels.Lookup(1).MaximumPopulation);
            Assert.Equal(101, model.Levels[1].MinimumPopulation);
            // A newly added level is numbered after the last one.
            Assert.Equal(3, model.Levels.Add(300).LevelNumber);
        }

        [Fact]
        public void RoutesGoOneWayAndTheCleanUpDropsUnknownDestinations()
        {
            AntSystemModel model = ScriptableObject.CreateInstance<AntSystemModel>();
            LocationRecord yard = new LocationRecord("yard");
            LocationRecord garden = new LocationRecord("garden");
            LocationRecord shed = new LocationRecord("shed");
            model.Locations.Add(yard);
            model.Locations.Add(garden);
            model.Locations.Add(shed);
            Assert.Empty(yard.TravelDestinations);
            // Routes are one-way and may name places that the store lacks; marking with false
            // takes a route back out.
            yard.MarkCanTravelTo(garden);
            yard.MarkCanTravelTo("moon");
            yard.MarkCanTravelTo("mars");
            yard.MarkCanTravelTo(shed);
            garden.MarkCanTravelTo(yard);
            garden.MarkCanTravelTo(yard, false);
            Assert.False(garden.CanTravelTo(yard));

            // Cleanup keeps only the destinations that name a stored location, in their original
            // order, and leaves the shed with no routes.
            model.Locations.CleanupAdjacencyData();
            Assert.Equal(new[] { "garden", "shed" }, new List<string>(yard.TravelDestinations));
            Assert.Empty(shed.TravelDestinations);
            Assert.True(yard.CanTravelTo("garden"));
        }

        [Fact]
        public void SeasonSkyAndWeatherStoresHoldAFixedSet()
        {
            AntSystemModel model = ScriptableObject.CreateInstance<AntSystemModel>();
            // These stores are filled on creation and hold a fixed set: 4 seasons, 11 skies and 12
            // months looked up by number; adding or removing throws NotSupportedException.
            Assert.Equal(new[] { "Spring", "Summer", "Autumn", "Winter" }, new List<SeasonRecord>(model.Seasons).ConvertAll(season => season.Name));
            Assert.Equal(11, model.Skies.Count);
            Assert.Equal(SkyType.Rain, model.Skies.Lookup(SkyType.Rain).SkyType);
            Assert.Equal(12, model.Weather.Count);
            Assert.Equal("February", model.Weather.Lookup(2).MonthName);
            Assert.Throws<NotSupportedException>(() => model.Seasons.Add(new SeasonRecord(5)));
            Assert.Throws<NotSupportedException>(() => model.Skies.Remove(SkyType.Snow));
            Assert.Throws<NotSupportedException>(() => model.Weather.Add(new WeatherRecord(13)));
        }

        [Fact]
        public void PreferencesReadBackAsWrittenAfterASave()
        {
            // A fresh folder for each run keeps preferences from earlier runs out.
            string dataPath = Path.Combine(Path.GetTempPath(), "ant-colony-tests", Guid.NewGuid().ToString());
            Host.Reset(dataPath);
            DateTime date = new DateTime(2024, 3, 5, 8, 30, 0, DateTimeKind.Local);
            ResourceMetrics resources = new ResourceMetrics { Population = 70, Food = 12, NestSize = 80, Gems = 3, Offence = 1.5f, Defence = 0.25f };
            AntWarPrefs.SetDateTime("date", date);
            AntWarPrefs.SetLong("long", 1L << 40);
            AntWarPrefs.SetDouble("double", 0.1);
            AntWarPrefs.SetBool("bool", true);
            AntWarPrefs.SetDictionaryStringInt("upgrades", new Dictionary<string, int> { { "nursery", 2 }, { "news_room", 1 } });
            AntWarPrefs.SetResourceMetrics("resources", resources);
            // Save writes to disk, and the second Reset reloads from the same folder, so each read
            // below checks the full round trip.
            PlayerPrefs.Save();

            Host.Reset(dataPath);
            Assert.Equal(date, AntWarPrefs.GetDateTime("date", DateTime.MinValue));
            // The date comes back as local time, not just as an equal instant.
            Assert.Equal(DateTimeKind.Local, AntWarPrefs.GetDateTime("date", DateTime.MinValue).Kind);
            Assert.Equal(1L << 40, AntWarPrefs.GetLong("long", 0));
            Assert.Equal(0.1, AntWarPrefs.GetDouble("double", 0));
            Assert.True(AntWarPrefs.GetBool("bool", false));
            Assert.Equal(7, AntWarPrefs.GetInt("missing", 7));
            Dictionary<string, int> upgrades = new Dictionary<string, int> { { "stale", 9 } };
            // Reading into a dictionary replaces its entries, so the stale key is gone.
            AntWarPrefs.GetDictionaryStringInt("upgrades", upgrades);
            Assert.Equal(new Dictionary<string, int> { { "nursery", 2 }, { "news_room", 1 } }, upgrades);
            ResourceMetrics read = new ResourceMetrics();
            AntWarPrefs.GetResourceMetrics("resources", read);
            // Diff returns an empty string when no field differs.
            Assert.Equal("", ResourceMetrics.Diff(resources, read));
            Assert.Equal(0.25f, read.Defence);
            Directory.Delete(dataPath, true);
        }
    }
}
