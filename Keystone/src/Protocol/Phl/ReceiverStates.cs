/*
 * Three receiver states: CatchFrame (0, the default), Parse and ControlChar.
 */
namespace Keystone.Protocol.Phl
{
    public enum ReceiverStates
    {
        CatchFrame,
        Parse,
        ControlChar,
    }
}
