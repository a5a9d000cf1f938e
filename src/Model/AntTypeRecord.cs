/*
 * Describes one playable ant type. The store keys it by its name, and it carries an editable
 * description and the per-event chance modifiers it inherits.
 */
using AntWar.ObjectModel;
using UnityEngine;

namespace AntWar.Model {
	[System.Serializable]
	public sealed class AntTypeRecord : EventChanceModifierRecord, IRecord<string> {
		[SerializeField]
		private string _name;
		[SerializeField]
		private string _description;

		public AntTypeRecord(string name) {
			_name = name;
		}

		string IRecord<string>.Key {
			get { return _name; }
		}
		
		public string Name {
			get { return _name; }
		}
		
		public string Description {
			get { return _description; }
			set { _description = value; }
		}
	}
}
