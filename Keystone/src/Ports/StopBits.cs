namespace Keystone.Ports
{
    /// <summary>
    /// Number of stop bits. two and StopBits_1 are other spellings that meter constructors use as
    /// defaults.
    /// </summary>
    public enum StopBits
    {
        One = 0,
        One5 = 1,
        Two = 2,
        two = Two,
        StopBits_1 = One,
    }
}
