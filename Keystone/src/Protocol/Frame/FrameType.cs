/*
 * Tells Send whether to treat a frame as asynchronous or synchronous; Async is 0 and the default.
 */
namespace Keystone.Protocol.Frame
{
    public enum FrameType
    {
        Async,
        Sync
    }
}
