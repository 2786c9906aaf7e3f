using System;

namespace BravoDor
{
    /// <summary>
    /// Exception for Garlenor decryption.
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class GarlenorException : Exception
    {
        /// <summary>
        /// Errors that might appear while getting decrypting garlenor files.
        /// </summary>
        public enum ErrorTypes
        {
            /// <summary>
            /// Used when the archive cannot be opened or unpacked, its files cannot be listed, or
            /// the temporary folder cannot be deleted.
            /// </summary>
            ExtractFailure,
            /// <summary>
            /// Used for a missing schema or .garlenor file, a schema failure, unreadable version
            /// text, and unreadable meter, device or sensor nodes.
            /// </summary>
            CorruptGarlenorFile,
            /// <summary>
            /// Used for an empty or over-long key, any decryption failure, and decrypted text that
            /// does not parse as XML.
            /// </summary>
            InvalidKey
        }

        /// <summary>
        /// Gets the type of the error leading to this exception.
        /// </summary>
        /// <value>
        /// The type of the error.
        /// </value>
        public ErrorTypes ErrorType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarlenorException"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner execption.</param>
        public GarlenorException(ErrorTypes error, string message, Exception innerException) : base(message, innerException)
        {
            ErrorType = error;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarlenorException"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="message">The message.</param>
        public GarlenorException(ErrorTypes error, string message) : base(message)
        {
            ErrorType = error;
        }
    }
}
