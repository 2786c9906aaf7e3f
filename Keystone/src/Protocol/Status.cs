namespace Keystone.Protocol
{
    /// <summary>
    /// Describes the status of a protocol action.
    /// </summary>
    /// <remarks>This allows for rich error reporting when required.</remarks>
    public enum Status
    {
        /// <summary>
        /// <para>None.</para>
        /// <para>No action was taken and no error reported.</para>
        /// </summary>
        None=0,

        /// <summary>
        /// <para>Ack.</para>
        /// <para>Meter acknowledge the preceding request.</para>
        /// </summary>
        Ack=1,

        /// <summary>
        /// <para>Nack.</para>
        /// <para>Meter rejected the preceding request.</para>
        /// </summary>
        Nack=2,

        /// <summary>
        /// <para>Timeout.</para>
        /// <para>Meter failed to send response within preferred timeout window.</para>
        /// </summary>
        Timeout=3,

        /// <summary>
        /// <para>Bad crc.</para>
        /// <para>Meter responded with a message that was not error-free.</para>
        /// </summary>
        BadCrc=4,
    }
}
