using System;

namespace AntWar.ObjectModel
{
	/// <summary>
	/// Represents a record stored in a table.
	/// </summary>
	public interface IRecord<TKey>
		where TKey : System.IComparable
	{
		/// <summary>
		/// Unique identifier of the record.
		/// </summary>
		TKey Key
		{
			get;
		}
	}
}
