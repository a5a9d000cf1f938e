/*
 * Store that gives each added record a zero-filled chance array sized to the model's current event
 * count. The base Add has already rejected null records and duplicate keys.
 */
using System;
using AntWar.ObjectModel;

namespace AntWar.Model {
	public abstract class EventChanceModifierStore<TKey, TRecord>
		: GenericRecordStore<TKey, TRecord>
		where TKey : IComparable
		where TRecord: EventChanceModifierRecord, IRecord<TKey> {

		protected EventChanceModifierStore() {}
		
		public override void Add(TRecord record) {
			base.Add(record);
			record.EventChanceModifiers = new float[Model.Events.Count];
		}
	}
}
