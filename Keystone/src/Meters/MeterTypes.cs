/*
 * Declares MeterTypes, an empty internal class with no members.
 */
using Keystone.Protocol.Apl;
using Keystone.Utilities.Registers;

namespace Keystone.Meters
{
    class MeterTypes
    {
    }
}
