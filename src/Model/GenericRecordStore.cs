/*
 * Base ScriptableObject for keyed records. The serialized list holds the records in order and is
 * what gets saved, while a non-serialized dictionary from key to record is rebuilt on the first
 * keyed access. Add and Remove update both collections and Clear empties both, so they stay
 * consistent. Lookup throws for a missing key, whereas TryLookup and ContainsKey accept null and
 * report absence instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AntWar.ObjectModel;
using UnityEngine;

namespace AntWar.Model {
	public abstract class GenericRecordStore<TKey, TRecord>
	: ScriptableObject, ObjectModel.IReadOnlyList<TRecord>, IEnumerable<TRecord>
	where TKey: System.IComparable
	where TRecord: IRecord<TKey> {
		[SerializeField]
		private AntSystemModel _model;
		[NonSerialized]
		private Dictionary<TKey, TRecord> _map;

		protected GenericRecordStore() {}
		
		IEnumerator IEnumerable.GetEnumerator() {
			return _records.GetEnumerator();
		}
		
		/// <summary>
		/// The subclasses' Create methods call this to build the asset and bind it to its model.
		/// </summary>
		protected static T CreateHelper<T>(string name, AntSystemModel model)
			where T : GenericRecordStore<TKey, TRecord>
		{
			T result = ScriptableObject.CreateInstance<T>();
			result.name = name;
			result._model = model;
			return result;
		}

		public AntSystemModel Model {
			get { return _model; }
		}
		
		[SerializeField]
		private List<TRecord> _records = new List<TRecord>();

		protected List<TRecord> Records {
			get { return _records; }
		}
		
		protected Dictionary<TKey, TRecord> Map {
			get {
				if(_map == null) {
					InitRecordMap();
				}
				return _map;
			}
		}
		
		/// <summary>
		/// If the saved list holds duplicate keys, the later record wins in the map.
		/// </summary>
		void InitRecordMap() {
			_map = new Dictionary<TKey, TRecord>();
			foreach(TRecord record in _records) {
				_map[record.Key] = record;
			}
		}
		
		public int Count {
			get { return _records.Count; }
		}

		public TRecord this[int index] {
			get { return _records[index]; }
		}
		
		public TRecord FirstOrDefault() {
			return _records.Count > 0 ? _records[0] : default(TRecord);
		}

		public TRecord LastOrDefault() {
			int count = _records.Count;
			return count > 0 ? _records[count - 1] : default(TRecord);
		}
		
		/// <summary>
		/// A missing key makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public TRecord Lookup(TKey key) {
			if(_map == null) {
				InitRecordMap();
			}
			return _map[key];
		}

		public TRecord TryLookup(TKey key) {
			TRecord record;
			if(key != null && Map.TryGetValue(key, out record)) { return record; }
			return default(TRecord);
		}

		public bool ContainsKey(TKey key) {
			return key != null && Map.ContainsKey(key);
		}

		/// <summary>
		/// True only for the exact instance stored under its key, not for an equal copy.
		/// </summary>
		public bool ContainsRecord(TRecord record) {
			return record != null && ReferenceEquals(record, TryLookup(record.Key));
		}

		public virtual void Add(TRecord record) {
			if(record == null) {
				throw new ArgumentNullException("Invalid record instance (was null).");
			}
			if(Map.ContainsKey(record.Key)) {
				throw new InvalidOperationException(string.Format("Manager already contains a record with the key '{0}'.", record.Key));
			}
			_records.Add(record);
			Map[record.Key] = record;
		}

		/// <summary>
		/// Lookup runs first, so an unknown key throws before either collection changes.
		/// </summary>
		public virtual void Remove(TKey key) {
			_records.Remove(Lookup(key));
			Map.Remove(key);
		}
		
		public virtual void Clear() {
			_records.Clear();
			if(_map != null) {
				_map.Clear();
			}
		}
		
		/// <summary>
		/// Sorts the list by key. The map needs no change because it is looked up by key, not by
		/// position.
		/// </summary>
		public void Sort() {
			_records.Sort((TRecord a, TRecord b) => {
				return a.Key.CompareTo(b.Key);
			});
		}
		
		public IEnumerator<TRecord> GetEnumerator() {
			return _records.GetEnumerator();
		}
	}
}
