// Stand-in for the optical eye's serial port (INativeSerial of Keystone.Ports.Android and Keystone.Ports.Android.Usb) with a simulated meter on the other end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Keystone.Ports;

namespace MeterSimulator
{
    /// <summary>
    /// What a test can make the meter's replies do.
    /// </summary>
    public enum ReplyFault
    {
        None,
        /// <summary>The reply goes out with its last CRC byte changed.</summary>
        BadCrc,
        /// <summary>The meter sends nothing.</summary>
        Silent,
    }

    /// <summary>
    /// An INativeSerial whose device is a SimulatedMeter. The meter file comes from the
    /// PELDAVEX_METER_FILE setting, else meters/MC603.json beside this assembly.
    /// </summary>
    public class SimulatedMeterPort : INativeSerial
    {
        public const string MeterFileSetting = "PELDAVEX_METER_FILE";
        public const string SimulatedPortName = "MeterSimulator";

        private CancellationTokenSource _cancel;
        private SerialBuffer _buffer;

        public SimulatedMeterPort() : this(DefaultMeterFile())
        {
        }

        public SimulatedMeterPort(string meterFile)
        {
            Meter = new SimulatedMeter(MeterData.Load(meterFile));
        }

        private static string DefaultMeterFile()
        {
            string file = Environment.GetEnvironmentVariable(MeterFileSetting);
            if (!string.IsNullOrEmpty(file))
                return file;
            return Path.Combine(Path.GetDirectoryName(typeof(SimulatedMeterPort).Assembly.Location), "meters", "MC603.json");
        }

        public SimulatedMeter Meter { get; }
        public ReplyFault Fault { get; set; }

        /// <summary>False: the eye is unplugged, so the port lists no name and finds none.</summary>
        public bool Attached { get; set; } = true;

        public string PortName { get; set; }

        public string[] GetPortNames()
        {
            return Attached ? new[] { SimulatedPortName } : new string[0];
        }

        public Task<string[]> GetPortNamesAsync()
        {
            return Task.FromResult(GetPortNames());
        }

        public Task<string> FindCandidatePortAsync(int delay, string portToFind)
        {
            return Task.FromResult(Attached ? SimulatedPortName : null);
        }

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public bool DtrEnable { get; set; }

        public bool IsOpen { get; private set; }

        public void SetPortSettings()
        {
        }

        public void Open()
        {
            IsOpen = true;
        }

        public void Close()
        {
            _cancel?.Cancel();
            IsOpen = false;
        }

        public SerialBuffer CreateSerialBuffer(int readBuffer, int writeBuffer)
        {
            _buffer = new SerialBuffer(readBuffer, writeBuffer, false);
            return _buffer;
        }

        public void StartMonitor(SerialBuffer buffer, string name)
        {
            _cancel = new CancellationTokenSource();
            var token = _cancel.Token;
            Task.Factory.StartNew(() => Run(buffer, token), TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Takes what the app wrote, hands each request frame to the meter and puts its reply in
        /// the read buffer.
        /// </summary>
        private void Run(SerialBuffer buffer, CancellationToken token)
        {
            var reader = new KmpWire.RequestReader();
            var sent = new byte[buffer.Serial.WriteBuffer.Array.Length];
            while (!token.IsCancellationRequested)
            {
                if (!buffer.Serial.WriteBufferNotEmpty.WaitOne(100))
                    continue;
                int count = 0;
                lock (buffer.WriteLock)
                {
                    var ring = buffer.Serial.WriteBuffer;
                    while (ring.Length > 0)
                    {
                        int n = ring.ReadLength;
                        Array.Copy(ring.Array, ring.Start, sent, count, n);
                        buffer.Serial.WriteBufferConsume(n);
                        count += n;
                    }
                }
                for (int i = 0; i < count; i++)
                {
                    var request = reader.Feed(sent[i]);
                    if (request == null)
                        continue;
                    var reply = Meter.Answer(request);
                    if (reply != null && Fault != ReplyFault.Silent)
                        Reply(buffer, reply);
                }
            }
        }

        private void Reply(SerialBuffer buffer, List<byte> reply)
        {
            if (Fault == ReplyFault.BadCrc)
                reply[reply.Count - 1] ^= 0x01;
            byte[] wire = KmpWire.Reply(reply);
            lock (buffer.ReadLock)
            {
                var ring = buffer.Serial.ReadBuffer;
                for (int done = 0; done < wire.Length;)
                {
                    int n = Math.Min(wire.Length - done, ring.WriteLength);
                    Array.Copy(wire, done, ring.Array, ring.End, n);
                    buffer.Serial.ReadBufferProduce(n);
                    done += n;
                }
            }
        }
    }
}
