/*
 * Gives each special character its escaped form, the character XORed with 0xFF; EOF 0x0D becomes
 * 0xF2, for example, and CTR 0x1B becomes 0xE4.
 */
namespace Keystone.Protocol.Phl
{
    public enum EscapeCharacter
    {
        SOFREQ = (int)SpecialCharacter.SOFREQ ^ 0xFF,
        SOFRES = (int)SpecialCharacter.SOFRES ^ 0xFF,
        EOF = (int)SpecialCharacter.EOF ^ 0xFF,
        ACK = (int)SpecialCharacter.ACK ^ 0xFF,
        CTR = (int)SpecialCharacter.CTR ^ 0xFF
    }
}
