/*
 * Holds one application-layer command frame and converts it to and from raw bytes. The frame has a
 * command byte, an optional sub-command byte, a status and a list of parameter bytes. Outgoing
 * frames are built with the constructors and the big-endian AddParameter overloads, then flattened
 * by ToList. ToFrame parses incoming bytes and uses the table of command bytes that carry a
 * sub-command to decide whether the second byte is a sub-command or the first parameter.
 */
using System.Collections.Generic;
using System.Linq;

namespace Keystone.Protocol.Apl
{
    public class AplFrame
    {
        /// <summary>
        /// Command bytes whose following byte is read as a sub-command by ToFrame; building a frame
        /// uses the high byte of the Command value instead.
        /// </summary>
        private readonly byte[] _commandsWithSubId =
        {
            30, 31, 71, 67, 65, 184, 72, 70, 66, 34, 199
        };

        private byte _command;
        private byte? _subCommand;

        public Command Command
        {
            // The sub-command goes in the high byte and the command in the low byte, e.g. command
            // 30 with sub-command 2 gives 0x021E; with no sub-command the value is just the
            // command byte.
            get { return (Command) ((_subCommand.HasValue ? _subCommand.Value << 8 : 0) | _command); }
            set
            {
                _command = (byte) ((ushort) value & 0xff);
                // A zero high byte means no sub-command, so a sub-command of zero cannot be set
                // this way.
                _subCommand = (ushort) value >> 8 == 0 ? (byte?) null : (byte) ((ushort) value >> 8);
            }
        }

        public Status Status { get; set; }

        public List<byte> Parameters { get; set; }

        public AplFrame() : this(Command.Unknown)
        {
        }

        public AplFrame(Command com) : this(com, new List<byte>())
        {
        }

        public AplFrame(Command com, List<byte> parameters)
        {
            Command = com;
            Parameters = parameters;
            Status = Status.None;
        }

        public void AddParameter(byte value)
        {
            Parameters.Add(value);
        }

        public void AddParameter(ushort value)
        {
            // Multi-byte values are appended most significant byte first, e.g. 0x1234 becomes 0x12
            // then 0x34.
            Parameters.Add((byte) (value >> 8));
            Parameters.Add((byte) value);
        }

        public void AddParameter(int value)
        {
            Parameters.Add((byte) (value >> 24));
            Parameters.Add((byte) (value >> 16));
            Parameters.Add((byte) (value >> 8));
            Parameters.Add((byte) value);
        }

        public void AddParameter(uint value)
        {
            Parameters.Add((byte) (value >> 24));
            Parameters.Add((byte) (value >> 16));
            Parameters.Add((byte) (value >> 8));
            Parameters.Add((byte) value);
        }

        public void AddParameter(List<byte> values)
        {
            values.ForEach(x => Parameters.Add(x));
        }

        public void AddParameter(List<ushort> values)
        {
            values.ForEach(x =>
            {
                Parameters.Add((byte) (x >> 8));
                Parameters.Add((byte) x);
            });
        }

        public List<byte> ToList()
        {
            var ret = new List<byte>();
            // Wire order is the command, then the sub-command if present, then the parameters.
            ret.Add(_command);
            if (_subCommand.HasValue)
                ret.Add(_subCommand.Value);

            Parameters.ForEach(x => ret.Add(x));

            return ret;
        }

        /// <summary>
        /// Returns false for an empty input, or for a single byte whose command is in the
        /// sub-command list. Parameters are appended to any already present,
        /// not replaced.
        /// </summary>
        public bool ToFrame(List<byte> bytes)
        {
            if (bytes.Count < 1)
            {
                return false;
            }

            if (_commandsWithSubId.Contains(bytes[0]))
            {
                // Needs at least two bytes whenever the first is in the sub-command list.
                if (bytes.Count < 2)
                    return false;
                _command = bytes[0];
                _subCommand = bytes[1];
                // Bytes after the sub-command become parameters; Status is left untouched by
                // parsing.
                if (bytes.Count > 2)
                    Parameters.AddRange(bytes.GetRange(2, bytes.Count - 2));
            }
            else
            {
                _command = bytes[0];
                if (bytes.Count > 1)
                    Parameters.AddRange(bytes.GetRange(1, bytes.Count - 1));
            }

            return true;
        }
    }
}
