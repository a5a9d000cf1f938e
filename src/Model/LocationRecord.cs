using System;
using System.Collections.Generic;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
    /// <summary>
    /// A travel location keyed by its name, together with the names of the locations it has a
    /// direct route to.
    /// </summary>
    [Serializable]
    public sealed class LocationRecord : EventChanceModifierRecord, IRecord<string>
    {
        [SerializeField] string _name;
        [SerializeField] string _displayName;
        [SerializeField] string _description;
        [SerializeField] int _requiredLevel;
        [SerializeField] int _gemCost;
        /// <summary>
        /// Routes are stored one way. Marking A to B does not mark B to A.
        /// </summary>
        [SerializeField] List<string> _canTravelTo;

        /// <summary>
        /// Not serialized. It is built lazily on first access and then reused.
        /// </summary>
        ReadOnlyList<string> _canTravelToReadOnly;

        public LocationRecord(string name)
        {
            _name = name;
        }

        string IRecord<string>.Key
        {
            get { return _name; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public int RequiredLevel
        {
            get { return _requiredLevel; }
            set { _requiredLevel = value; }
        }

        public int GemCost
        {
            get { return _gemCost; }
            set { _gemCost = value; }
        }

        /// <summary>
        /// Get a collection of location names of other locations that this location can travel to. This
        /// property returns a readonly list and thus cannot be used to change the list. To change the
        /// list use the MarkCanTravelTo methods instead.
        /// </summary>
        public ReadOnlyList<string> TravelDestinations
        {
            get
            {
                if (_canTravelToReadOnly == null)
                {
                    // The wrapper is created once over the current list reference. MarkCanTravelTo
                    // drops it when it creates the list, so the next read wraps the new list.
                    _canTravelToReadOnly = new ReadOnlyList<string>(_canTravelTo);
                }
                return _canTravelToReadOnly;
            }
        }

        /// <summary>
        /// Returns true if there is a path that exists between this location and the other
        /// one. The other location is identified by its 'key'.
        /// </summary>
        /// <param name="otherLocationKey">(IRecord.Key of) The other location we need to
        /// check whether we can travel to from this one.</param>
        /// <returns>True if a direct path exists, false otherwise.</returns>
        public bool CanTravelTo(string otherLocationKey)
        {
            // A location that never had a route marked has a null list, and it reports false
            // rather than throwing.
            return _canTravelTo != null && _canTravelTo.Contains(otherLocationKey);
        }

        public bool CanTravelTo(LocationRecord other)
        {
            return other != null && CanTravelTo(other.Name);
        }

        /// <summary>
        /// Mark whether there is a path that exists between this location and another one.
        /// Note that this method does not check if the other location is valid (need not
        /// be).
        /// </summary>
        /// <param name="otherLocationKey">(IRecord.Key of) The other location</param>
        /// <param name="yes">True to mark a path between the locations, false to erase it.</param>
        public void MarkCanTravelTo(string otherLocationKey, bool yes)
        {
            // The list is created on first use, so records created without routes stay null until
            // marked.
            if (_canTravelTo == null)
            {
                _canTravelTo = new List<string>();
                _canTravelToReadOnly = null;
            }
            int index = _canTravelTo.IndexOf(otherLocationKey);
            // Adding an existing route or removing a missing one does nothing, so each name
            // appears at most once.
            if (yes && index == -1)
            {
                _canTravelTo.Add(otherLocationKey);
            }
            else if (!yes && index != -1)
            {
                _canTravelTo.RemoveAt(index);
            }
        }

        public void MarkCanTravelTo(string otherLocationKey)
        {
            MarkCanTravelTo(otherLocationKey, true);
        }

        /// <summary>
        /// Unlike the string overload, a null record throws here instead of being stored as a key.
        /// </summary>
        public void MarkCanTravelTo(LocationRecord other, bool yes)
        {
            if (other == null)
            {
                throw new ArgumentNullException("Invalid location specified (was null).");
            }
            MarkCanTravelTo(other.Name, yes);
        }

        public void MarkCanTravelTo(LocationRecord other)
        {
            MarkCanTravelTo(other, true);
        }
    }
}
