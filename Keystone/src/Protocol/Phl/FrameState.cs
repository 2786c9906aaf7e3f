/*
 * Two internal parser outcomes: EOF is 0 and the default, and InvalidCtrl is 1.
 */
namespace Keystone.Protocol.Phl
{
    internal enum FrameState
    {
        EOF,
        InvalidCtrl,
    }
}
