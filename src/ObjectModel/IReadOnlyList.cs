using System.Collections;
using System.Collections.Generic;

namespace AntWar.ObjectModel
{
	/// <summary>
	/// Represents a readonly list of values.
	/// </summary>
	public interface IReadOnlyList<T> : IEnumerable<T>
	{
		/// <summary>
		/// Valid indexes run from zero to Count minus one.
		/// </summary>
		int Count
		{
			get;
		}

		T this[int index]
		{
			get;
		}
	}
}
