using System.Diagnostics.CodeAnalysis;

namespace Keystone.Protocol.Phl
{
    /// <summary>
    /// The Physicalfactory will create the physical layer with the correct dependency injection
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class PhysicalLayerFactory
    {
        public static IPhysical GetPhysical(IPhysicalMedia port, int timeout)
        {
            // Always uses a 2048-byte buffer and the threading-based Timer.
            return new PhlController(port,new ParserStm(), new Timer(), 2048, timeout);
        }
    }
}
