/*
 * Keeps a screen's resource labels and sliders in step with the current player's resources, colony
 * offence and defence, nest size, population and level. Each frame, Update compares cached copies
 * of those values with the live ones and rewrites only the widgets whose inputs changed. The
 * blocks share these cached fields, so their order matters.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Resource Panel Updater")]
    public sealed class ResourcePanelUpdater : MonoBehaviour
    {
        public UILabel labelFood;
        public UILabel labelGems;

        public UILabel labelOffence;
        public UILabel labelDefence;

        public UILabel labelNestSize;
        public UILabel labelLevelProgress;
        public UILabel labelLevel;

        public UISlider progressLevelProgress;
        public UISprite progressLevelEndTriangle;

        public UISlider progressFood;
        public UISlider progressNestSize;

        /// <summary>
        /// The caches start at -1, so any other live value counts as a change and the first pass
        /// writes every widget.
        /// </summary>
        int _food = -1;
        int _gems = -1;
        float _offence = -1;
        float _defence = -1;
        int _nestSize = -1;
        int _population = -1;
        int _level = -1;

        void Start()
        {
            // Fills the panel as soon as the component starts; the regular Update that follows
            // finds the caches current and writes nothing unless the data changed.
            Update();
        }

        void Update()
        {
            // Until both exist, this message is rewritten every frame and the caches stay at -1.
            if (Game.Current == null || Player.Current == null)
            {
                labelLevelProgress.text = "Game has not been initialized.";
                return;
            }

            // Model players know a lot about their "current" state, synchronizing our UI is
            // really just about pulling this data out and injecting it into UILabels/UISliders.

            var player = Player.Current;
            var resources = player.Resources;

            if (_food != resources.Food)
            {
                _food = resources.Food;
                labelFood.text = _food.ToString();

                progressFood.value = (float)_food / _nestSize;
            }

            if (_gems != resources.Gems)
            {
                _gems = resources.Gems;
                labelGems.text = _gems.ToString();
            }

            var totalOffence = player.TotalColonyOffence;
            var totalDefence = player.TotalColonyDefence;

            if (_offence != totalOffence)
            {
                _offence = totalOffence;
                labelOffence.text = _offence.ToString();
            }

            if (_defence != totalDefence)
            {
                _defence = totalDefence;
                labelDefence.text = _defence.ToString();
            }

            // Reads _population before the population block below updates it, so a population
            // change also refreshes the nest-size widgets.
            if (_nestSize != resources.NestSize || _population != resources.Population)
            {
                _nestSize = resources.NestSize;
                labelNestSize.text = _nestSize.ToString();

                progressFood.value = (float)_food / _nestSize;
                progressNestSize.value = (float)_nestSize / player.MaximumNestSize;
            }

            // Must run before _level is updated below, or a level change would not redraw the
            // population bar.
            if (_level != player.Level.LevelNumber || _population != resources.Population)
            {
                _population = resources.Population;
                labelLevelProgress.text = string.Format(Localization.Localize("Resources.PopulationBar"), _population, player.Level.MaximumPopulation);

                // Caps the bar: a population of 130 with a maximum of 100 gives 100, a value of 1
                // and a visible end triangle; 50 of 100 gives 0.5 with the triangle hidden.
                var adjustedPopulation = Mathf.Min(resources.Population, player.Level.MaximumPopulation);

                progressLevelProgress.value = (float)adjustedPopulation / player.Level.MaximumPopulation;
                progressLevelEndTriangle.enabled = adjustedPopulation == player.Level.MaximumPopulation;
            }

            if (_level != player.Level.LevelNumber)
            {
                _level = player.Level.LevelNumber;
                labelLevel.text = string.Format(Localization.Localize("Resources.Level"), _level);
            }
        }
    }
}
