/*
 * The EOF, ACK and CTR expressions rely on << binding more tightly than ^; for EOF, 1 << 3 ^ 1 <<
 * 2 ^ 1 << 0 is 8 ^ 4 ^ 1 = 0x0D. EscapeCharacter derives its values from these members.
 */
namespace Keystone.Protocol.Phl
{
    public enum SpecialCharacter
    {
        SOFREQ = 1 << 7,  // 0x80
        SOFRES = 1 << 6,  // 0x40
        EOF    = 1 << 3 ^ 1 << 2 ^ 1 << 0, // 0x0d
        ACK    = 1 << 2 ^ 1 << 1,  // 0x06
        CTR    = 1 << 4 ^ 1 << 3 ^ 1 << 1 ^ 1 << 0, // 0x1b
        Alarm  = 0x00  // 0x00
    }
}
