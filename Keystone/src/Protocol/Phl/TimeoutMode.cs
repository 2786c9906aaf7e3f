/*
 * Chooses a timeout measured between bytes or an absolute one; InterByte is 0 and the default.
 */
namespace Keystone.Protocol.Phl
{
    public enum TimeoutMode
    {
        InterByte,
        Absolute
    }
}
