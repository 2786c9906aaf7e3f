/*
 * Parity choice that a SerialPort copies to its native port when opening.
 */
namespace Keystone.Ports
{
    public enum Parity
    {
        None,
        Odd,
        Even,
        Mark,
        Space,
    }
}
