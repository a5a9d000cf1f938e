/*
 * Holds the game's rule data as a ScriptableObject asset: one record store per kind of record, the
 * job and event lists, and the tunable starting values and rates, each exposed through a property.
 * OnEnable fills in whatever is missing when the asset loads, creating empty stores and default
 * jobs, and wraps the job and event lists in read-only views. AddEvent keeps the event list and
 * the per-event chance arrays in step by resizing the arrays on location, level, ant type, sky and
 * season records after it appends an event.
 */
using System.Collections.Generic;
using AntWar.ObjectModel;
using UnityEngine;

namespace AntWar.Model {
	[ExecuteInEditMode]
	public sealed class AntSystemModel : ScriptableObject {
		[SerializeField]
		private AntTypeRecordStore _antTypeStore;
		[SerializeField]
		private LocationRecordStore _locationStore;
		[SerializeField]
		private LevelStore _levelStore;
		[SerializeField]
		private WeatherRecordStore _weatherStore;
		[SerializeField]
		private SkyRecordStore _skyStore;
		[SerializeField]
		private SeasonRecordStore _seasonStore;
		[SerializeField]
		private EnemyRecordStore _enemyStore;
		[SerializeField]
		private List<JobRecord> _antJobs;
		[SerializeField]
		private List<EventRecord> _events;
		[SerializeField]
		private float _initialSoldierJobAllocation;
		/// <summary>
		/// Used by Game when a requested or saved location is not in the Locations store.
		/// </summary>
		[SerializeField]
		private string _initialLocationName = "yard";
		/// <summary>
		/// Population, nest size and gems each pair with a delta below. Game.AutoHandleGameOver
		/// passes population and nest size, with their deltas, to AnarchyRandomUtility.RandomDelta.
		/// </summary>
		[SerializeField]
		private int _initialPopulation = 65;
		[SerializeField]
		private int _initialNestSize = 75;
		[SerializeField]
		private int _initialGems = 7;
		[SerializeField]
		private float _initialOffence = 1.0f;
		[SerializeField]
		private float _initialDefence = 0.5f;
		[SerializeField]
		private int _initialPopulationDelta = 5;
		[SerializeField]
		private int _initialNestSizeDelta = 5;
		[SerializeField]
		private int _initialGemsDelta = 2;
		/// <summary>
		/// With the defaults, scout 0.6, nurse 0.25 and worker 0.15 add up to 1.0, while soldier
		/// starts at 0.
		/// </summary>
		[SerializeField]
		private float _initialScoutJobAllocation = 0.6f;
		[SerializeField]
		private float _initialNurseJobAllocation = 0.25f;
		[SerializeField]
		private float _initialWorkerJobAllocation = 0.15f;
		[SerializeField]
		private float _upkeepDebtMultiplier = .125f;
		[SerializeField]
		private float _scoutFoodConsumedPerTick = 0.03773585f; 
		[SerializeField]
		private float _nurseFoodConsumedPerTick = 0.03773585f; 
		[SerializeField]
		private float _workerFoodConsumedPerTick = 0.03773585f; 
		[SerializeField]
		private float _soldierFoodConsumedPerTick = 0.03773585f;
        [SerializeField]
        private int _winningAntCount = 5000000;
		
		
		#region Rule-Related Fields
		
		public AntTypeRecordStore AntTypes {
			get { return _antTypeStore; }
		}
		
		public LocationRecordStore Locations {
			get { return _locationStore; }
		}
		
		public LevelStore Levels {
			get { return _levelStore; }
		}
		
		public WeatherRecordStore Weather {
			get { return _weatherStore; }
		}
		
		public SkyRecordStore Skies {
			get { return _skyStore; }
		}
		
		public SeasonRecordStore Seasons {
			get { return _seasonStore; }
		}
		
		public EnemyRecordStore Enemies {
			get { return _enemyStore; }
		}
		
		/// <summary>
		/// Read-only views over _antJobs and _events. They are built in OnEnable and stay null
		/// until it has run.
		/// </summary>
		public ReadOnlyList<JobRecord> AntJobs { get; private set; }
		
		public ReadOnlyList<EventRecord> Events { get; private set; }
		
		#endregion
		#region Other Fields

		public string InitialLocationName {
			get { return _initialLocationName; }
			set { _initialLocationName = value; }
		}
		
		public int InitialPopulation {
			get { return _initialPopulation; }
			set { _initialPopulation = value; }
		}
		
		public int InitialNestSize {
			get { return _initialNestSize; }
			set { _initialNestSize = value; }
		}
		
		public int InitialGems {
			get { return _initialGems; }
			set { _initialGems = value; }
		}
		
		public float InitialOffence {
			get { return _initialOffence; }
			set { _initialOffence = value; }
		}
		
		public float InitialDefence {
			get { return _initialDefence; }
			set { _initialDefence = value; }
		}
		
		public int InitialPopulationDelta {
			get { return _initialPopulationDelta; }
			set { _initialPopulationDelta = value; }
		}
		
		public int InitialNestSizeDelta {
			get { return _initialNestSizeDelta; }
			set { _initialNestSizeDelta = value; }
		}

		public int InitialGemsDelta {
			get { return _initialGemsDelta; }
			set { _initialGemsDelta = value; }
		}

		public float InitialScoutJobAllocation {
			get { return _initialScoutJobAllocation; }
			set { _initialScoutJobAllocation = value; }
		}
		
		public float InitialNurseJobAllocation {
			get { return _initialNurseJobAllocation; }
			set { _initialNurseJobAllocation = value; }
		}
		
		public float InitialWorkerJobAllocation {
			get { return _initialWorkerJobAllocation; }
			set { _initialWorkerJobAllocation = value; }
		}

		public float InitialSoldierJobAllocation {
			get { return _initialSoldierJobAllocation; }
			set { _initialSoldierJobAllocation = value; }
		}

		public float UpkeepDebtMultiplier {
			get { return _upkeepDebtMultiplier; }
			set { _upkeepDebtMultiplier = value; }
		}

		public float ScoutFoodConsumedPerTick {
			get { return _scoutFoodConsumedPerTick; }
			set { _scoutFoodConsumedPerTick = value; }
		}
		
		public float NurseFoodConsumedPerTick {
			get { return _nurseFoodConsumedPerTick; }
			set { _nurseFoodConsumedPerTick = value; }
		}
		
		public float WorkerFoodConsumedPerTick {
			get { return _workerFoodConsumedPerTick; }
			set { _workerFoodConsumedPerTick = value; }
		}
		
		public float SoldierFoodConsumedPerTick {
			get { return _soldierFoodConsumedPerTick; }
			set { _soldierFoodConsumedPerTick = value; }
		}

        public int WinningAntCount
        {
            get { return _winningAntCount; }
            set { _winningAntCount = value; }
        }

		#endregion
		#region "Events" Methods

		/// <summary>
		/// Unity calls this whenever the asset loads, so it repairs missing data and rebuilds the
		/// read-only views each time.
		/// </summary>
		private void OnEnable() {
			name = "system";
			
			if(_events == null) {
				_events = new List<EventRecord>();
			}
			if(_antJobs == null) {
				// ClearAntJobs creates the list and fills it with the four default jobs.
				ClearAntJobs();
			}
			Events = new ReadOnlyList<EventRecord>(_events);
			AntJobs = new ReadOnlyList<JobRecord>(_antJobs);

			
			// Create the record stores if they don't exist yet.
			if(_antTypeStore == null) { _antTypeStore = AntTypeRecordStore.Create("ant_types", this); }
			// As with the ant types above, each missing store is created as a new empty asset
			// bound to this model, and existing stores are left as they are.
			if(_locationStore == null) { _locationStore = LocationRecordStore.Create("locations", this); }
			if(_levelStore == null) { _levelStore = LevelStore.Create("levels", this); }
			if(_weatherStore == null) { _weatherStore = WeatherRecordStore.Create("weather", this); }
			if(_skyStore == null) { _skyStore = SkyRecordStore.Create("skies", this); }
			if(_seasonStore == null) { _seasonStore = SeasonRecordStore.Create("seasons", this); }
			if(_enemyStore == null) { _enemyStore = EnemyRecordStore.Create("enemies", this); }
		}
		
		/// <summary>
		/// Empties the event list in place and leaves the per-record chance arrays unchanged.
		/// </summary>
		public void ClearEvents() {
			_events.Clear();
		}
		
		/// <summary>
		/// Resizes each record's chance array to the current event count, so the arrays line up
		/// index for index with Events.
		/// </summary>
		private void AddEventChanceModifier<T>(ObjectModel.IReadOnlyList<T> collection)
			where T : EventChanceModifierRecord
		{
			int nextSize = Events.Count;
			
			foreach(T record in collection) {
				float[] modifiers = record.EventChanceModifiers;
				AnarchyArrayUtility.Resize(ref modifiers, nextSize);
				record.EventChanceModifiers = modifiers;
			}
		}
		
		/// <summary>
		/// The event is appended before the resizing, so the arrays grow to the new count. For
		/// example, with 3 events, adding one resizes each location, level, ant type, sky and
		/// season record's array to length 4, and index 3 belongs to the new event.
		/// </summary>
		public EventRecord AddEvent(string label) {
			EventRecord eventRecord = new EventRecord(this, label);
			_events.Add(eventRecord);

			AddEventChanceModifier(Locations);
			AddEventChanceModifier(Levels);
			AddEventChanceModifier(AntTypes);
			AddEventChanceModifier(Skies);
			AddEventChanceModifier(Seasons);
			
			return eventRecord;
		}
		
		#endregion
		#region "Job" Methods
		
		/// <summary>
		/// Replaces any existing jobs with four defaults in the fixed order Scout, Nurse, Worker,
		/// Soldier. Soldier is the only one given different values.
		/// </summary>
		public void ClearAntJobs() {
			if(_antJobs == null) {
				_antJobs = new List<JobRecord>(4);
			} else {
				_antJobs.Clear();
			}

			_antJobs.Add(new JobRecord("Scout", 0.05f, 0.05f));
			_antJobs.Add(new JobRecord("Nurse", 0.05f, 0.05f));
			_antJobs.Add(new JobRecord("Worker", 0.05f, 0.05f));
			_antJobs.Add(new JobRecord("Soldier", 0.35f, 0.15f));
		}
		
		#endregion
	}
}
