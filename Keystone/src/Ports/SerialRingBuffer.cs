using System;

namespace Keystone.Ports
{
    /// <summary>
    /// Fixed-size byte ring. Start is where the next byte is read, End where the next byte is
    /// written, Length the bytes held. ReadLength and WriteLength are the contiguous spans from
    /// Start and End, so a native port can copy straight into or out of Array.
    /// </summary>
    public class SerialRingBuffer
    {
        public SerialRingBuffer(int capacity)
        {
            Array = new byte[capacity];
        }

        public byte[] Array { get; }
        public int Capacity => Array.Length;
        public int Start { get; private set; }
        public int End => (Start + Length) % Capacity;
        public int Length { get; private set; }
        public int Free => Capacity - Length;
        public int ReadLength => Math.Min(Length, Capacity - Start);
        public int WriteLength => Math.Min(Free, Capacity - End);

        public void Produce(int count)
        {
            if (count < 0 || count > Free) throw new ArgumentOutOfRangeException(nameof(count));
            Length += count;
        }

        public void Consume(int count)
        {
            if (count < 0 || count > Length) throw new ArgumentOutOfRangeException(nameof(count));
            Start = (Start + count) % Capacity;
            Length -= count;
        }

        public void Append(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = Math.Min(count, WriteLength);
                System.Array.Copy(buffer, offset, Array, End, n);
                Produce(n);
                offset += n;
                count -= n;
            }
        }

        public int Take(byte[] buffer, int offset, int count)
        {
            int taken = 0;
            while (taken < count && Length > 0)
            {
                int n = Math.Min(count - taken, ReadLength);
                System.Array.Copy(Array, Start, buffer, offset + taken, n);
                Consume(n);
                taken += n;
            }
            return taken;
        }
    }
}
