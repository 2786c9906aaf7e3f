/*
 * Selects between the two extended-address revisions that SetExtendedAddress accepts; One is 0 and
 * therefore the default.
 */
namespace Keystone.Protocol.Dll
{
    public enum ExtendedRevision
    {
        One,
        Three
    }
}
