/*
 * One event definition: its chance, icon and sound names, an optional enemy id, a lifetime bonus
 * flag and resource modifiers, plus a link back to the owning model.
 */
using System;
using UnityEngine;

namespace AntWar.Model {
	[System.Serializable]
	public sealed class EventRecord {
		[HideInInspector]
		[SerializeField]
		private AntSystemModel _model;
		[SerializeField]
		private string _name;

		public float chance;
		public string iconSpriteName;
		public string soundName;
		public int enemyId;
		public bool lifetimeBonus;
		public ResourceModifiers resourceModifiers;

		public EventRecord(AntSystemModel model, string name) {
			_model = model;
			_name = name;
			resourceModifiers = new ResourceModifiers();
		}

		public AntSystemModel Model {
			get { return _model; }
		}

		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// An enemy id of 0 means no battle, and any other id makes this a battle event.
		/// </summary>
		public bool IsBattleEvent {
			get { return enemyId != 0; }
		}
	}
}
