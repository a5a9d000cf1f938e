/*
 * Sets up each scene. Awake initializes the configuration and starts the music only when no
 * configuration exists yet. If no session is running and the loaded scene is a known location, it
 * starts a new game there through Game.StartNew, which erases saved progress. It then activates
 * the GUI if one exists.
 */
using AntWar.Model;
using UnityEngine;

namespace AntWar {		
	[AddComponentMenu("AntWar/System/Init Game")]
	public sealed class InitGame : MonoBehaviour {
		[SerializeField]
		private GameConfiguration _configurationPrefab;
		[SerializeField]
		public bool isThisAndroidVersionForAmazon;

		private bool cbShowOnStartup;
		
		private void Awake() {
			UnibillInitializer.AutoInit();
			if(Game.Configuration == null) {
				Game.InitConfiguration(_configurationPrefab);
				AnarchyAudioUtility.PlayMusic(Game.Configuration.music, Game.Configuration.loopMusic);
			}
			if(Game.Current == null && Game.Model.Locations.ContainsKey(Application.loadedLevelName)) {
				Game.StartNew(null, Application.loadedLevelName);
			}
			if(Game.GUI != null) {
				Game.GUI.gameObject.SetActive(true);
			}
		}
		
		private void OnEnable()
		{
		}
	}
}
