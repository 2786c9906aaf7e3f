/*
 * Kinds of register value: Unknown (0, the default), Decimal, DateTime and String.
 */
namespace Keystone.Utilities.Registers
{
    public enum RegisterType
    {
        Unknown,
        Decimal,
        DateTime,
        String
    }
};
