/*
 * Exception for failed meter exchanges, optionally carrying the request's transmission time and
 * protocol status.
 */
using Keystone.Protocol;
using System;

namespace Keystone
{
    public class KeystoneException : Exception
    {
        public KeystoneException()
        {
        }

        public KeystoneException(string message)
            : base(message)
        {

        }

        public KeystoneException(string message, Exception inner)
            : base(message, inner)
        {

        }

        /// <summary>
        /// Only this constructor sets TransmissionTime and Status; the others leave them at their
        /// default values.
        /// </summary>
        public KeystoneException(string message, TimeSpan transit, Protocol.Status status)
            : base(message)
        {
            TransmissionTime = transit;
            Status = status;
        }

        public TimeSpan TransmissionTime { get; private set; }

        public Protocol.Status Status { get; private set; }
    }
}
