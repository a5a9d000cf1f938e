/*
 * Plays out one game day. BeginDay starts a coroutine that runs up to EventsPerDay ticks spaced by
 * TimeBetweenEvents, passing this component as the pause controller to the delay helper. Each tick
 * snapshots resources, rolls a random event or falls back to foraging, runs ant jobs and food
 * upkeep, and may then open a battle. The day counts as paused while the component is disabled or
 * another screen is active. FinishDay waits out such a pause, then adds bonuses, caps food and
 * nest size and calls Player.OnEndDay. The logged-event list is shared with GetRandomEvent to keep
 * an event from repeating within a day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using AntWar.Model;
using AntWar.ObjectModel;
using UnityEngine;

namespace AntWar
{
[AddComponentMenu("AntWar/System/Event Simulator")]
public class EventSimulator : MonoBehaviour, IPausableActionController
{
    #region Public Properties

    [SerializeField] private int _eventsPerDay = 5;
    [SerializeField] private float _timeBetweenEvents = 1f;
    [SerializeField] private bool _allowDuplicateEvents = false;
    [SerializeField] private AudioClip _maintainColonySound;
    [SerializeField] private AudioClip _gemVortexBonusSound;
    [SerializeField] private AudioClip[] _eventSounds;
    public bool rewardBonusImmediatelyOnEventTick = true;

    /// <summary>
    /// How many events are to be exacted per day? Usually
    /// this stays constant at 5; but can be allowed to vary
    /// on user preference for testing purposes.
    /// </summary>
    public int EventsPerDay { get { return _eventsPerDay; } set { _eventsPerDay = value; } }

    /// <summary>
    /// The breather time between one event and the next.
    /// </summary>
    public float TimeBetweenEvents { get { return _timeBetweenEvents; } set { _timeBetweenEvents = value; } }

    /// <summary>
    /// Is the simulator currently spinning through the day's
    /// 5 random events?
    /// </summary>
	public bool IsSimulatingEvents { get; private set; }

    private Dictionary<string, AudioClip> _eventSoundMap;
    /// <summary>
    /// Built on first access from the serialized clips, keyed by each clip's name.
    /// </summary>
    private IDictionary<string, AudioClip> EventSounds {
        get {
            if (_eventSoundMap == null) {
                _eventSoundMap = new Dictionary<string, AudioClip>();
                foreach (AudioClip clip in _eventSounds) {
                    _eventSoundMap[clip.name] = clip;
                }
            }
            return _eventSoundMap;
        }
    }

    public AudioClip LookupEventSound(EventRecord e) {
        AudioClip sound = null;
        // Falls back to the "event_neutral" clip; the result is null if neither name is found.
        if ( ! EventSounds.TryGetValue(e.soundName, out sound)) {
            EventSounds.TryGetValue("event_neutral", out sound);
        }
        return sound;
    }

    /// <summary>
    /// List of events that were triggered during this day
    /// of the level.
    /// </summary>
    public ReadOnlyCollection<EventRecord> LoggedEvents { get; private set; }

    private List<EventRecord> _loggedEvents = new List<EventRecord>();

    private void InitEventLogger()
    {
        // LoggedEvents wraps this same list, so BeginDay clears it rather than replacing it to
        // keep the read-only view current.
        _loggedEvents = new List<EventRecord>();
        LoggedEvents = new ReadOnlyCollection<EventRecord>(_loggedEvents);
    }

    #endregion

    #region Housekeeping

    private System.Action _tickActionHandler;

    protected virtual void Start()
    {
        // Cached once so every tick reuses the same delegate.
        _tickActionHandler = OnTick;
        InitEventLogger();
    }

    #endregion

    #region Core State Machine

    public bool CancelSimulationAsap { get; set; }

    private IEnumerator SimulateDay() 
    {
        // Reset at the start of each day, and checked before each tick so a cancel skips the
        // remaining events.
        CancelSimulationAsap = false;

        for (int i = 0; (!CancelSimulationAsap) && (i < _eventsPerDay); i++)
        {
            yield return StartCoroutine(AnarchyGameUtility.DelayActionForSecondsPausable(
                TimeBetweenEvents,
                _tickActionHandler,
                this));
        }

        // Waits until the game returns to the day screen, for example after a battle, before
        // closing the day.
        while (((IPausableActionController)this).Paused && !((IPausableActionController)this).Cancel)
        {
            yield return null;
        }

        FinishDay();
    }

    /// <summary>
    /// Resources as they stood before the current event, used to list what the event changed.
    /// </summary>
    static readonly ResourceMetrics s_ResourcesAtStartOfTick = new ResourceMetrics();

    protected virtual void OnTick() {
        s_ResourcesAtStartOfTick.CopyFrom(Player.Current.Resources);

        EventRecord randomEvent = GetRandomEvent();
        if (randomEvent != null) {
            OnTickAntEvent(randomEvent);
        }
        else
        {
            OnTickForagingEvent();
        }
            
        // Jobs and upkeep run after the event and before any battle starts, so the battle screen
        // opens on resources that already include them.
        DoJobs();
        ConsumeFood();
         
        if ((randomEvent != null) && randomEvent.IsBattleEvent)
        {
            OnBattleEvent(randomEvent);
        }
    }

    protected virtual void OnTickAntEvent(EventRecord e) {
        Player player = Player.Current;

        if (e.IsBattleEvent)
        {
            AnarchyAudioUtility.StopAllSounds();
        }
        // This lookup also builds _eventSoundMap, which is read directly further down in this
        // method.
        AnarchyAudioUtility.PlaySound(LookupEventSound(e));
        _loggedEvents.Add(e);

        // Lifetime bonuses go into BonusResources, which AddDailyBonusResources adds again every
        // day.
        if (e.lifetimeBonus) {
            e.resourceModifiers.ApplyToResources(player.BonusResources);
            Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.Bonus"));

            // Play the sound a little bit after the initial event,
            // even if the bonus is given right away.
            AudioClip goodResultSound;
            if (_eventSoundMap.TryGetValue("good_event_processed", out goodResultSound))
            {
                AnarchyAudioUtility.PlaySoundDelayed(goodResultSound, 0.5f);
            }
        }

        // Lifetime bonuses are applied to current resources as well only when
        // rewardBonusImmediatelyOnEventTick is set.
        if ( ! e.lifetimeBonus || rewardBonusImmediatelyOnEventTick)
        {
            e.resourceModifiers.ApplyToResources(player.Resources);
            // Offence is kept at 1 or more whatever the event's modifiers did.
            player.Resources.Offence = Mathf.Max(1f, player.Resources.Offence);
            
            // Compared with the start-of-tick snapshot before DoJobs runs, so only the event's own
            // changes are listed.
            string desc = ResourceMetrics.Diff(s_ResourcesAtStartOfTick, player.Resources);
            string text = e.Name;
            if (desc != string.Empty) {
                text += "\n" + desc;
            }

            EventBoxManager.Instance.LogEvent(e.iconSpriteName, text);
        }

        Game.Current.AutoHandleGameOver();
    }

    protected virtual void OnTickForagingEvent()
    {
        Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.Foraging"));
    }

    private void OnBattleEvent(EventRecord e)
    {
        AntSystemModel model = Game.Model;
        BattleSimulator battleSimulator = Game.BattleSimulator;

        EnemyRecord enemy = model.Enemies.Lookup(e.enemyId);
        // An unknown enemy id logs an error and starts no battle.
        if (enemy == null)
        {
            Debug.LogError(string.Format("Unknown enemy ID '{0}' on event '{1}'. Aborting...", e.enemyId, e.Name));
            return;
        }

        battleSimulator.BeginBattle(enemy);
        Game.GUI.ActiveScreen = AntGUI.AntScreen.Battle;
    }

    protected virtual void DoJobs() {
        Player player = Player.Current;

        // Each result rounds up, so 3 scouts at a forage factor of 1.5 yield 5 food, and any
        // positive product yields at least 1.
        player.Resources.Food += Mathf.CeilToInt(player.ScoutAntCount * player.ForageFactor);
        player.Resources.Population += Mathf.CeilToInt(player.NurseAntCount * player.HatchFactor);
        player.Resources.NestSize += Mathf.CeilToInt(player.WorkerAntCount * player.DigFactor);
    }

    protected virtual void ConsumeFood() {
        Player player = Player.Current;
        int foodConsumption = player.RequiredFoodPerTick;
        if (player.Resources.Food >= foodConsumption) {
            player.Resources.Food -= foodConsumption;
            player.ConsumedFood += foodConsumption;
        }
        else {
            // Today, we must starve....
            player.ConsumedFood += player.Resources.Food;
            player.Resources.Food = 0;

            // Punishment! Our population suffers; we stop in at random, we
            // eat ourselves, or get attacked...
            float populationDamageFactor = _eventsPerDay * foodConsumption * Game.Model.UpkeepDebtMultiplier;
            player.Resources.Population -= Mathf.RoundToInt(populationDamageFactor);
            Game.GUI.SimulateDayScreen.Feedback.Log(string.Format(Localization.Localize("Play.Log.ColonyIsStarving"), foodConsumption));
        }
    }

    protected virtual void ReportConsumedFood() {
        Player player = Player.Current;
        
        Game.GUI.SimulateDayScreen.Feedback.Log(string.Format(Localization.Localize("Play.Log.ConsumedFood"), player.ConsumedFood));
    }

    protected virtual void StoreFoundFood() {
        Player player = Player.Current;
        // Food is capped at nest size.
        if (player.Resources.Food > player.Resources.NestSize) {
            player.Resources.Food = player.Resources.NestSize;
            Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.TooMuchFood"));
        }
    }

    protected virtual void CheckNestSize() {
        Player player = Player.Current;
        ResourceMetrics rm = player.Resources;
        // Nest size is capped at the player's maximum.
        if (rm.NestSize > player.MaximumNestSize) {
            rm.NestSize = player.MaximumNestSize;
            Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.NeedMoreAnts"));
        }
    }
    #endregion

    #region Daily Bonus

    private static void AddToBonusList(int diff, string label)
    {
        // Zero entries are skipped so the log lists only resources that actually change.
        if (diff == 0)
        {
            return;
        }

        // Newlines go only between entries, never before the first.
        if (s_StringBuilder.Length != 0)
        {
            s_StringBuilder.Append("\n");
        }
        s_StringBuilder.AppendFormat(Localization.Localize("Play.Log.BonusEntry"), label, diff);
    }

    private static readonly StringBuilder s_StringBuilder = new StringBuilder();
    private static void LogBonusResources()
    {
        ResourceMetrics br = Player.Current.BonusResources;

        s_StringBuilder.Length = 0;
        AddToBonusList(br.Food, Localization.Localize("Food"));
        AddToBonusList(br.NestSize, Localization.Localize("Nest"));
        AddToBonusList(br.Population, Localization.Localize("Population"));
        // Offence is truncated, so 2.7 shows as 2 and anything under 1 is left out.
        AddToBonusList((int)br.Offence, Localization.Localize("Offence"));
        AddToBonusList(br.Gems, Localization.Localize("Gem"));

        string bonusText = s_StringBuilder.ToString();
        if (bonusText != string.Empty)
        {
            Game.GUI.SimulateDayScreen.Feedback.Log(bonusText);
        }
    }

    protected virtual void AddDailyBonusResources()
    {
        Player player = Player.Current;

        player.Resources.Add(player.BonusResources);
        // Add a gem every 10th day, if the user paid money to get
        // the advantage outside of the normal game.
        int dayNumber = Game.Current.DayNumber - 1;
        bool iapAnnualBonusEarned = (dayNumber > 0) && (dayNumber % 10 == 9)
                                    && (Unibiller.GetPurchaseCount("com.selmerex.antwar.gemwormhole") == 1);
        if (iapAnnualBonusEarned)
        {
            player.Resources.Gems++;
        }

        // Logs BonusResources only; the extra gem is reported by its own message below.
        LogBonusResources();

        if (iapAnnualBonusEarned)
        {
            AnarchyAudioUtility.PlaySound(_gemVortexBonusSound);
            Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.GemVortexBonus"));
        }
    }

    #endregion

    #region Day and Night Cycling

    public virtual void StepToFirstDay()
    {
        // Samples weather for the current date without advancing the day.
        DoWeather();
    }

    public virtual void StepToNextDay()
    {
        // Incremented before sampling, so the weather is drawn for the new day.
        Game.Current.DayNumber++;

        DoWeather();
    }

    private void DoWeather()
    {
        Game.WeatherSimulator.SampleWeather(Game.Current.Date);
    }

    #endregion

    #region Simulated Real-Time Day

    public void BeginDay()
    {
        Player.Current.OnBeginDay();
        EventBoxManager.Instance.Clear();
        Game.GUI.SimulateDayScreen.Feedback.Clear();
        IsSimulatingEvents = true;
        // Clearing the list lets every event be drawn again on the new day.
        _loggedEvents.Clear();
        StartCoroutine(SimulateDay());
    }

    public void FinishDay()
    {
        // The finally block makes sure OnEndDay runs even if a step throws; in that case
        // IsSimulatingEvents stays true.
        try {
            if (_loggedEvents.Count == 0) {
                EventBoxManager.Instance.LogEvent("0", Localization.Localize("Event.Text.NoEventsToday"));
                AnarchyAudioUtility.PlaySound(_maintainColonySound);
            }

            // Bonuses are added before the caps below, so bonus food beyond the nest size is
            // trimmed the same day.
            AddDailyBonusResources();
            ReportConsumedFood();
            StoreFoundFood();
            CheckNestSize();

            IsSimulatingEvents = false;
        }
        finally {
            Player.Current.OnEndDay();
        }
    }

    #endregion

    #region Game Simulation

    public EventRecord GetRandomEvent()
    {
        ReadOnlyList<EventRecord> events = Game.Model.Events;
        SeasonRecord season = Game.Current.Season;
        SkyRecord sky = Game.WeatherSimulator.Sky;
        LevelRecord level = Player.Current.Level;
        AntTypeRecord antType = Game.Current.AntType;
        LocationRecord location = Game.Current.Location;

        // Events are tried in model order and the first one that passes its roll wins, so earlier
        // events take priority; the modifier arrays are indexed by the same position as the event
        // list.
        for (int i = 0; i < events.Count; i++) {
            EventRecord e = events[i];

            if ((!_allowDuplicateEvents) && _loggedEvents.Contains(e)) {
                continue;
            }

            // Base chance times five modifiers, for example 0.2 × 1.5 × 1 × 1 × 1 = 0.3; a product
            // above 1 always passes.
            float chance = e.chance;
            chance *= season.EventChanceModifiers[i];
            chance *= sky.EventChanceModifiers[i];
            chance *= level.EventChanceModifiers[i];
            chance *= antType.EventChanceModifiers[i];
            chance *= location.EventChanceModifiers[i];

            if (UnityEngine.Random.value < chance) {
                return e;
            }
        }

        return null;
    }


    #endregion

    #region IPausableActionController Members

    bool IPausableActionController.Cancel
    {
        // Counts as cancelled while the GameObject is inactive; the setter is ignored.
        get { return !gameObject.activeInHierarchy; }
        set { }
    }

    bool IPausableActionController.Paused
    {
        // Counts as paused while this component is disabled or any screen other than SimulateDay
        // is shown; the setter is ignored.
        get { return !enabled || (Game.GUI.ActiveScreen != AntGUI.AntScreen.SimulateDay); }
        set { }
    }

    #endregion
}
}
