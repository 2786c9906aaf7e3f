/*
 * Builds the default data link from a physical layer over the given port and timeout, the 0x1021
 * CRC, separate send and receive sequence generators, and BasicDataLink as the starting state.
 */
using System.Diagnostics.CodeAnalysis;
using Keystone.Protocol.Phl;

namespace Keystone.Protocol.Dll
{
    [ExcludeFromCodeCoverage]
    public static class DataLinkFactory {
        public static IDataLink GetDataLink (IPhysicalMedia port, int timeout) {
            return new DataLinkController(PhysicalLayerFactory.GetPhysical(port, timeout), new CyclicRedundancyCheck(), new SequenceGenerator(), new SequenceGenerator(), new BasicDataLink());
        }
    }
}
