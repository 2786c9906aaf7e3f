/*
 * Holds a byte sequence number that Increment advances and Reset restarts.
 */
namespace Keystone.Protocol.Dll
{
    internal interface ISequenceGenerator
    {
        byte Sequence { get; }
        void Reset();
        void Increment();
    }
}
