/*
 * Base for records that hold one chance modifier per model event, indexed like
 * AntSystemModel.Events. The array starts empty.
 */
using UnityEngine;

namespace AntWar.Model {
	[System.Serializable]
	public abstract class EventChanceModifierRecord {
		[SerializeField]
		private float[] _eventChanceModifiers = AnarchyArrayUtility.EmptyFloatArray;
		
		protected EventChanceModifierRecord() {}
		
		public float[] EventChanceModifiers {
			get { return _eventChanceModifiers; }
			set { _eventChanceModifiers = value; }
		}
	}
}
