using System.Collections;
using System.Collections.Generic;

namespace AntWar.ObjectModel
{
    /// <summary>
    /// Read-only view over a list. It does not copy, so changes made to the original list show
    /// through. A null list reads as empty.
    /// </summary>
    public sealed class ReadOnlyList<T> : IReadOnlyList<T>
    {
        /// <summary>
        /// Typed enumerator that walks by index, so the list may lose items while it is walked.
        /// </summary>
        class SimpleEnumerator : IEnumerator<T>
        {
            List<T> _list;
            int _currentIndex = -1;

            public SimpleEnumerator(List<T> list)
            {
                _list = list;
            }

            object IEnumerator.Current
            {
                get { return _list[_currentIndex]; }
            }

            public void Dispose()
            {
                _list = null;
                _currentIndex = -1;
            }

            public T Current
            {
                get { return _list[_currentIndex]; }
            }

            public bool MoveNext()
            {
                return _list != null && ++_currentIndex < _list.Count;
            }

            public void Reset()
            {
                _currentIndex = -1;
            }
        }

        List<T> _list;

        public ReadOnlyList(List<T> list)
        {
            _list = list;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return _list == null ? 0 : _list.Count; }
        }

        public T this[int index]
        {
            get { return _list[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new SimpleEnumerator(_list);
        }
    }
}
