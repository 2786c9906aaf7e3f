using System;

namespace Keystone.Protocol.Phl
{
    /// <summary>
    /// Receive state machine for a reply frame: waits for the reply start byte, hands each
    /// unstuffed byte of the frame to callback, and sets CaughtEof at the end byte. Start and end
    /// bytes are not passed on; a request start byte (an echo of our own frame) is ignored.
    /// </summary>
    internal class ParserStm : IParserStm
    {
        private ReceiverStates _state = ReceiverStates.CatchFrame;

        public Action<byte> callback { get; set; }

        public bool CaughtEof { get; set; }

        public void HandleEvent(byte data)
        {
            switch (_state)
            {
                case ReceiverStates.CatchFrame:
                    if (data == (byte)SpecialCharacter.SOFRES)
                    {
                        CaughtEof = false;
                        _state = ReceiverStates.Parse;
                    }
                    break;
                case ReceiverStates.Parse:
                    if (data == (byte)SpecialCharacter.CTR)
                    {
                        _state = ReceiverStates.ControlChar;
                    }
                    else if (data == (byte)SpecialCharacter.EOF)
                    {
                        CaughtEof = true;
                        _state = ReceiverStates.CatchFrame;
                    }
                    else
                    {
                        callback?.Invoke(data);
                    }
                    break;
                case ReceiverStates.ControlChar:
                    // The escaped byte is the special character XOR 0xFF (1B F2 gives 0D).
                    callback?.Invoke((byte)(data ^ 0xFF));
                    _state = ReceiverStates.Parse;
                    break;
            }
        }

        public void Reset()
        {
            _state = ReceiverStates.CatchFrame;
            CaughtEof = false;
        }
    }
}
