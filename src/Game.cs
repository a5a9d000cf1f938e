/*
 * Runs a single play session, keeping its state in static members around one Game component.
 * InitConfiguration must run first, because ClearCurrent throws when there is no configuration.
 * StartNew and ResumePersisted then tear down any earlier session, add a new Game component to a
 * persistent object, restore saved values from AntWarPrefs, load the location scene and
 * instantiate the simulation and GUI prefabs. PersistState writes progress on pause and on quit,
 * and Abort erases it. The calendar date, the season and the game-over level penalty come from the
 * current instance's fields and the shared AntSystemModel.
 */
using System;
using AntWar;
using AntWar.Model;
using UnityEngine;

namespace AntWar {
	/// <summary>
	/// The type which represents the currently-played game. The main entry point for the game overall is <see cref="InitGame"/>.
	/// </summary>
	[AddComponentMenu("")]
	public sealed class Game : MonoBehaviour {
		private const int MainMenuLevelIndex = 1;
		
		/// <summary>
		/// Keys for the saved session. CanResumePersisted checks only the started key, while Abort
		/// deletes all four.
		/// </summary>
		private const string PrefKey_Started = "game.started";
		private const string PrefKey_Day = "game.day";
		private const string PrefKey_Location = "game.location";
		private const string PrefKey_AntType = "game.antType";

		/// <summary>
		/// Filled on the first TemperatureFormat read, and the flag stops later reads from going
		/// back to AntWarPrefs.
		/// </summary>
		private static TemperatureFormat s_CachedTemperatureFormat;
		private static bool s_HasCachedTemperatureFormat = false;
		/// <summary>
		/// Indexed by month minus one to give a season index. January and February give 3, March to
		/// May give 0, June to September give 1, and October to December give 2.
		/// </summary>
		private static readonly int[] MonthToSeasonMap = {
			3, 3, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2
		};
		private static GameObject s_CurrentGameObject; // used to attach the instance of `Game`.
		private static GameObject s_SystemGameObject; // used to attach the game's various simulation components.

		public static AntSystemModel Model { get; private set; }
		public static AntGUI GUI { get; set; }
		public static EventSimulator EventSimulator { get; private set; }
		public static WeatherSimulator WeatherSimulator { get; private set; }
		public static BattleSimulator BattleSimulator { get; private set; }

		public static GameConfiguration Configuration { get; set; }
		
		/// <summary>
		/// Initializes the game configuration (should only be called from <see cref="InitGame" />).
		/// </summary>
		public static void InitConfiguration(GameConfiguration configurationPrefab) {
			// A second call destroys the previous configuration object. Unity delays that
			// destruction to the end of the frame, so the old object briefly exists alongside the
			// new one.
			if(Configuration != null) {
				// Helps us debug duplication.
				UnityEngine.Object.Destroy(Configuration.gameObject);
			}
			Configuration = (GameConfiguration)UnityEngine.Object.Instantiate(configurationPrefab);
			UnityEngine.Object.DontDestroyOnLoad(Configuration.gameObject);
			Model = Configuration.model;
		}

		public static TemperatureFormat TemperatureFormat {
			get {
				if(!s_HasCachedTemperatureFormat) {
					s_HasCachedTemperatureFormat = true;
					s_CachedTemperatureFormat = AntWarPrefs.GetInt("temperatureFormat", 0) == 0 ? TemperatureFormat.Fahrenheit : TemperatureFormat.Celsius;
				}
				return s_CachedTemperatureFormat;
			}
			set {
				// Writes the preference only when the value differs from the stored one.
				if(value != TemperatureFormat) {
					s_CachedTemperatureFormat = value;
					AntWarPrefs.SetInt("temperatureFormat", value == TemperatureFormat.Celsius ? 1 : 0);
				}
			}
		}

		public static Game Current { get; private set; }
		
		public static bool CanResumePersisted {
			get {
				return AntWarPrefs.HasKey(PrefKey_Started);
			}
		}

		/// <summary>
		/// Starts a new game using the specified ant type.
		/// </summary>
		public static void StartNew(string antTypeName, string initialLocationName) {
			// Abort deletes the saved keys first, so RestorePersistedState below finds nothing
			// saved. It then picks a random start date and day 1, and resets the player.
			Abort();
			SetupInstance();
			Current.RestorePersistedState();
			// A null or unknown name falls back to the model's initial location, and that includes
			// the null passed by the one-argument overload.
			if(!Model.Locations.ContainsKey(initialLocationName)) {
				initialLocationName = Model.InitialLocationName;
			}
			// Sets the requested ant type, which replaces the fallback that RestorePersistedState
			// chose from the deleted preference.
			Current.OnStartNewGame(antTypeName, initialLocationName);
			Current.OnPrepareForPlay();
		}
		
		/// <summary>
		/// Starts a new game using the specified ant type.
		/// </summary>
		public static void StartNew(string antTypeName) {
			StartNew(antTypeName, null);
		}
		
		/// <summary>
		/// Resumes the previously-saved game.
		/// </summary>
		public static void ResumePersisted() {
			// Unlike StartNew, this does not call Abort, so the saved keys are still present and
			// are read back.
			SetupInstance();
			Current.RestorePersistedState();
			Current.OnResumeGame();
			Current.OnPrepareForPlay();
		}

		private static void ClearCurrent() {
			// Every start path comes through here, so InitConfiguration must have run before any
			// game is started.
			if(Configuration == null) {
				throw new InvalidOperationException("Configuration has not been initialized; you should call 'Game.InitConfiguration' first.");
			}
			if(Current != null){
				Current.OnCleanupAfterPlay();
				UnityEngine.Object.Destroy(Current);
				Current = null;
			}
		}

		private static void SetupInstance() {
			ClearCurrent();
			
			// Create the "persistent" game object if it doesn't exist (see note below).
			if(s_CurrentGameObject == null) {
				s_CurrentGameObject = new GameObject("Game State");
				UnityEngine.Object.DontDestroyOnLoad(s_CurrentGameObject);
			}
			
			// Note that we *don't* destroy the game object when the instance is cleared (although we do
			// destroy system stuff, which is a different object).
			
			Current = s_CurrentGameObject.AddComponent<Game>();
		}
		
		private static void Abort() {
			ClearCurrent();

			AntWarPrefs.DeleteKey(PrefKey_Started);
			AntWarPrefs.DeleteKey(PrefKey_Day);
			AntWarPrefs.DeleteKey(PrefKey_Location);
			AntWarPrefs.DeleteKey(PrefKey_AntType);
			AntWarPrefs.DeleteKey("howToPlayShownOnce");
		}
		
		public static void AbortToMainMenu() {
			Abort();
			Application.LoadLevel(MainMenuLevelIndex); // mainmenu
		}
		
		public void PersistState() {
			// Writes the start date, day, location and ant type, then lets the player save its own
			// state, and finally calls PlayerPrefs.Save to write the pending preferences.
			AntWarPrefs.SetDateTime(PrefKey_Started, StartDate);
			AntWarPrefs.SetInt(PrefKey_Day, DayNumber);
			AntWarPrefs.SetString(PrefKey_Location, _locationName ?? string.Empty);
			AntWarPrefs.SetString(PrefKey_AntType, AntType != null ? AntType.Name : string.Empty);
			Player.Current.PersistState();
			PlayerPrefs.Save();
		}

		private void RestorePersistedState() {
			bool hadPersisted = CanResumePersisted;

			// With integer arguments Random.Range excludes the maximum, so the default start falls
			// in month 3 to 6, on day 1 to 27 of the current year. For example, 5 and 14 give 14
			// May. This default is used only when no date was saved.
			DateTime startDate = new DateTime(DateTime.Now.Year, UnityEngine.Random.Range(3, 7), UnityEngine.Random.Range(1, 28));
			StartDate = AntWarPrefs.GetDateTime(PrefKey_Started, startDate);
			DayNumber = AntWarPrefs.GetInt(PrefKey_Day, 1);
			SetChosenAntType(AntWarPrefs.GetString(PrefKey_AntType, string.Empty));
			if(hadPersisted) {
				Player.Current.RestorePersistedState();
			} else {
				Player.Current.Reset();
			}
		}

		/// <summary>
		/// Runs during AddComponent in SetupInstance, before any state is restored. Location comes
		/// from the name of the currently loaded scene and is null when that scene is not a known
		/// location.
		/// </summary>
		private void Awake() {
			Location = Model.Locations.TryLookup(Application.loadedLevelName);
			_locationName = Location != null ? Location.Name : null;
		}
		
		private void OnStartNewGame(string antTypeName, string locationName) {
			SetChosenAntType(antTypeName);
			LoadLocationScene(locationName);
		}
		
		private void OnResumeGame() {
			string locationName = AntWarPrefs.GetString(PrefKey_Location, Model.InitialLocationName);
			if(!Model.Locations.ContainsKey(locationName)) {
				Debug.LogWarning(string.Format("Attempted to resume location '{0}' but couldn't so assuming initial location '{1}'.", locationName, Model.InitialLocationName));
				locationName = Model.InitialLocationName;
			}
			LoadLocationScene(locationName);
		}
		
		private void OnPrepareForPlay() {
			// Startup "system" game object contains the simulation stuff which is loaded independently of the curent location scene.
			s_SystemGameObject = (GameObject)UnityEngine.Object.Instantiate(Configuration.gameSystemPrefab);
			UnityEngine.Object.DontDestroyOnLoad(s_SystemGameObject);
			EventSimulator = s_SystemGameObject.GetComponent<EventSimulator>();
			WeatherSimulator = s_SystemGameObject.GetComponent<WeatherSimulator>();
			BattleSimulator = s_SystemGameObject.GetComponent<BattleSimulator>();

			// Create the GUI (which should always be present) as well.
			GameObject guiObject = (GameObject)UnityEngine.Object.Instantiate(Configuration.guiPrefab);
			// The GUI starts inactive, and InitGame.Awake switches it on.
			guiObject.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(guiObject);
			GUI = guiObject.GetComponent<AntGUI>();
			
			// Step forward to the first *interactive* day.
			EventSimulator.StepToFirstDay();
		}
		
		private void OnCleanupAfterPlay() {
			if(s_SystemGameObject != null) {
				UnityEngine.Object.Destroy(s_SystemGameObject);
				s_SystemGameObject = null;
			}
			EventSimulator = null;
			WeatherSimulator = null;
			BattleSimulator = null;
			
			if(GUI != null) {
				UnityEngine.Object.Destroy(GUI.gameObject);
				GUI = null;
			}
		}
		
		private void OnApplicationPause(bool pauseStatus) {
			if(pauseStatus) {
				PersistState();
			}
		}
		
		private void OnApplicationQuit() {
			PersistState();
		}
		
		public AntTypeRecord AntType { get; private set; }

		/// <summary>
		/// An unknown or null name falls back to the first ant type in the model. If the store is
		/// empty, that index throws.
		/// </summary>
		private void SetChosenAntType(string antTypeName) {
			AntType = Model.AntTypes.TryLookup(antTypeName);
			if(AntType == null) {
				AntType = Model.AntTypes[0];
			}
		}

		public LocationRecord Location { get; private set; }

		private string _locationName;

		/// <summary>
		/// Lookup throws for a name that is not in the model. If the requested scene is already
		/// loaded, no load is issued and _locationName keeps the value set in Awake.
		/// </summary>
		public void LoadLocationScene(string name) {
			Location = Model.Locations.Lookup(name);
			if(name != Application.loadedLevelName) { // application will initialize!
				Application.LoadLevel(name);
				_locationName = name;
			}
		}
		
		public DateTime StartDate { get; set; }
		public int DayNumber { get; set; }
		/// <summary>
		/// Day numbers count from the start date, so a start of 14 May with DayNumber 1 gives 15
		/// May.
		/// </summary>
		public DateTime Date { get { return StartDate.AddDays(DayNumber); } }

		public SeasonRecord Season {
			get {
				// Month runs from 1 to 12, so subtracting one gives a valid index. For example,
				// July gives index 6, which is season 1.
				int index = MonthToSeasonMap[Date.Month - 1];
				return Model.Seasons[index];
			}
		}

		public bool CheckForGameOver() {
			return Player.Current.Resources.Population == 0;
		}

		public void AutoHandleGameOver() {
			AntSystemModel model = Model;
			Player player = Player.Current;
			if(CheckForGameOver()) {
				int currentLevelNumber = player.Level.LevelNumber;
				// Drops one level but never goes below 1: level 3 becomes 2, and level 1 stays 1.
				int newLevelNumber = Mathf.Max(1, currentLevelNumber - 1);
				EventSimulator.CancelSimulationAsap = true; // immediately stop processing today's events.
				player.Level = model.Levels.Lookup(newLevelNumber);
				// Population and nest size are re-rolled around the model's initial values and
				// deltas, and food then starts equal to the new nest size.
				player.Resources.Population = AnarchyRandomUtility.RandomDelta(model.InitialPopulation, model.InitialPopulationDelta);
				player.Resources.NestSize = AnarchyRandomUtility.RandomDelta(model.InitialNestSize, model.InitialNestSizeDelta);
				player.Resources.Food = player.Resources.NestSize;
				
				string title = Localization.Localize("GameOver.Title");
				string message = Localization.Localize("GameOver.Message");
				// The level-down notice is added only when a level was actually lost, that is,
				// when the player was not on level 1.
				if(currentLevelNumber != 1) {
					message +=  "\n\n" + string.Format(Localization.Localize("GameOver.LevelDownNotice"), newLevelNumber, currentLevelNumber);
				}
				GUI.ShowMessagePopup(title, message);
				Current.LoadLocationScene("yard");
			}
		}
	}
}
