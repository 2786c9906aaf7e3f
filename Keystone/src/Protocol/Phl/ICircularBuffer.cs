/*
 * Buffer contract with a settable Capacity, an indexer for reading and writing, Add to append an
 * item, GetTail to read the tail and Clear to empty it.
 */
namespace Keystone.Protocol.Phl
{
    public interface ICircularBuffer<T>
    {
        int Count { get; }
        int Capacity { get; set; }

        void Add(T item);

        T GetTail();

        void Clear();
        T this[int index] { get; set; }
    }
}
