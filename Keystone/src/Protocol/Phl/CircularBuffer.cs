/*
 * Holds up to a fixed number of the most recent items in a wrapped array, with _tail at the oldest
 * item and _count items following it. Adding to a full buffer silently overwrites the oldest item.
 * Resizing or clearing never runs at the same time as an add or removal, because all of these take
 * the same lock.
 */
using System;

namespace Keystone.Protocol.Phl
{
    /// <summary>
    /// Fixed-capacity FIFO. Add puts an item at the head (overwriting the oldest when full),
    /// GetTail removes and returns the oldest, and the indexer counts from the tail. Add runs on
    /// the read thread and Clear on the timer thread, so every member takes the lock.
    /// </summary>
    public class CircularBuffer<T> : ICircularBuffer<T>
    {
        private readonly object _locker = new object();
        /// <summary>
        /// _tail is the array index of the oldest item; the _count items run on from there and wrap
        /// past the end of the array.
        /// </summary>
        private T[] _items;
        private int _tail;
        private int _count;

        public CircularBuffer(int capacity)
        {
            _items = new T[capacity];
        }

        public int Count
        {
            get { lock (_locker) return _count; }
        }

        public int Capacity
        {
            get { lock (_locker) return _items.Length; }
            // Rebuilds the array with the oldest item at index 0 and keeps only the oldest value
            // items when shrinking: capacity 4 holding A,B,C from tail 2 (slots 2,3,0) resized to
            // 2 keeps A and B and drops C.
            set
            {
                lock (_locker)
                {
                    var items = new T[value];
                    _count = Math.Min(_count, value);
                    for (int i = 0; i < _count; i++) items[i] = _items[(_tail + i) % _items.Length];
                    _items = items;
                    _tail = 0;
                }
            }
        }

        public void Add(T item)
        {
            lock (_locker)
            {
                // The slot after the newest item is the tail slot when the buffer is full, so the
                // oldest item is overwritten and the tail moves on: capacity 3 holding A,B,C at
                // tail 0, Add D writes slot 0, tail becomes 1, and this[0] is now B.
                _items[(_tail + _count) % _items.Length] = item;
                if (_count == _items.Length) _tail = (_tail + 1) % _items.Length;
                else _count++;
            }
        }

        public T GetTail()
        {
            lock (_locker)
            {
                if (_count == 0) throw new InvalidOperationException("The buffer is empty");
                T item = _items[_tail];
                // Resetting the slot drops the buffer's own reference to the returned item.
                _items[_tail] = default(T);
                _tail = (_tail + 1) % _items.Length;
                _count--;
                return item;
            }
        }

        public void Clear()
        {
            lock (_locker)
            {
                Array.Clear(_items, 0, _items.Length);
                _tail = 0;
                _count = 0;
            }
        }

        public T this[int index]
        {
            get
            {
                lock (_locker)
                {
                    if (index < 0 || index >= _count) throw new ArgumentOutOfRangeException(nameof(index));
                    return _items[(_tail + index) % _items.Length];
                }
            }
            set
            {
                lock (_locker)
                {
                    if (index < 0 || index >= _count) throw new ArgumentOutOfRangeException(nameof(index));
                    _items[(_tail + index) % _items.Length] = value;
                }
            }
        }
    }
}
