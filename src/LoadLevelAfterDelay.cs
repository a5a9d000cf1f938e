/*
 * Loads another scene after a delay. Awake schedules DoLoadLevel by name through Invoke, and
 * DoLoadLevel uses the scene name unless it is blank or whitespace, in which case it uses the
 * build index.
 */
using UnityEngine;

namespace AntWar {
	[AddComponentMenu("AntWar/System/Load Level After Delay")]
	public sealed class LoadLevelAfterDelay : MonoBehaviour {
		[SerializeField]
		private float _delay = 1.0f;
		[SerializeField]
		private string _levelName = string.Empty;
		[SerializeField]
		private int _levelIndex = 1;

		private void Awake() {
			Invoke("DoLoadLevel", _delay);
		}
		
		private void DoLoadLevel() {
			if(_levelName == null || _levelName.Trim() == string.Empty) {
				Application.LoadLevel(_levelIndex);
			} else {
				Application.LoadLevel(_levelName);
			}
		}
	}
}
