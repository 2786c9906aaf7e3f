namespace Keystone.Protocol.Dll
{
    /// <summary>
    /// Byte-wide frame sequence counter that starts at 0.
    /// </summary>
    internal class SequenceGenerator : ISequenceGenerator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SequenceGenerator"/> class.
        /// </summary>
        public SequenceGenerator()
        {
            this.Sequence = 0;
        }

        /// <summary>
        /// Gets the sequence.
        /// </summary>
        /// <value>
        /// The sequence.
        /// </value>
        public byte Sequence { get; private set; }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public virtual void Reset()
        {
            this.Sequence = 0;
        }

        /// <summary>
        /// Increments this instance.
        /// </summary>
        public void Increment()
        {
            // A byte, so 255 wraps to 0 under the default unchecked arithmetic.
            this.Sequence++;
        }
    }
}
