using System.Collections;
using System.Collections.Generic;

namespace AntWar.ObjectModel
{
    /// <summary>
    /// Read-only view over an array. It does not copy, so changes made to the original array show
    /// through. A null array fails on first use.
    /// </summary>
    public sealed class ReadOnlyArray<T> : IReadOnlyList<T>
    {
        /// <summary>
        /// Typed enumerator, so that foreach over T does not box value types.
        /// </summary>
        class SimpleEnumerator : IEnumerator<T>
        {
            T[] _array;
            /// <summary>
            /// Starts before the first element, and MoveNext must be called before Current.
            /// </summary>
            int _currentIndex = -1;

            public SimpleEnumerator(T[] array)
            {
                _array = array;
            }

            object IEnumerator.Current
            {
                get { return _array[_currentIndex]; }
            }

            /// <summary>
            /// Clean up.
            /// </summary>
            public void Dispose()
            {
                // After disposal, the enumerator cannot be used again.
                _array = null;
                _currentIndex = -1;
            }

            /// <summary>
            /// The current element in our enumeration.
            /// </summary>
            public T Current
            {
                get { return _array[_currentIndex]; }
            }

            /// <summary>
            /// Advance to the next element in the enumeration and return true if it was within
            /// array bounds.
            /// </summary>
            public bool MoveNext()
            {
                // Reading Current after MoveNext returns false throws an index error.
                return ++_currentIndex < _array.Length;
            }

            /// <summary>
            /// Reset to the default position (index = -1).
            /// </summary>
            public void Reset()
            {
                _currentIndex = -1;
            }
        }

        T[] _array;

        public ReadOnlyArray(T[] array)
        {
            _array = array;
        }

        /// <summary>
        /// The non-generic path uses the array's own enumerator instead.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _array.GetEnumerator();
        }

        public int Count
        {
            get { return _array.Length; }
        }

        public T this[int index]
        {
            get { return _array[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new SimpleEnumerator(_array);
        }
    }
}
