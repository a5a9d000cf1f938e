/*
 * Defines one kind of enemy, keyed by an int id. It holds display texts, tags, a sprite, hit
 * points and attack as random DeltaValues, a defence value and resource modifiers.
 */
using AntWar.ObjectModel;
using UnityEngine;

namespace AntWar.Model {
	[System.Serializable]
	public sealed class EnemyRecord : IRecord<int> {
		[SerializeField]
		private int _id;
		[SerializeField]
		private string _name;
		[SerializeField]
		private string _defeatMessage;
		[SerializeField]
		private string[] _tags;
		public string spriteName;
		public DeltaValue initialHitPoints;
		public float defeatHitPointPercentage; // when reduced to this relative amount, the enemy is considered defeated
		public DeltaValue attack;
		public float defence;
		public ResourceModifiers resourceModifiers;

		/// <summary>
		/// Creates the nested objects, so a newly built record never has null hit points, attack or
		/// modifiers. Name, message and tags stay unset.
		/// </summary>
		public EnemyRecord(int id) {
			_id = id;
			initialHitPoints = new DeltaValue();
			attack = new DeltaValue();
			resourceModifiers = new ResourceModifiers();
		}
		
		int IRecord<int>.Key {
			get { return _id; }
		}
		
		public int EnemyId {
			get { return _id; }
		}
		
		public string Name {
			get { return _name; }
			set { _name = value; }
		}
		
		public string DefeatMessage {
			get { return _defeatMessage; }
			set { _defeatMessage = value; }
		}
		
		public string[] Tags {
			get { return _tags; }
			set { _tags = value; }
		}

		/// <summary>
		/// Searches linearly for an exact match. Tags must be set first, because foreach over a
		/// null array throws.
		/// </summary>
		public bool HasTag(string tag) {
			foreach(string t in _tags) {
				if(t == tag) { return true; }
			}
			return false;
		}
	}
}
