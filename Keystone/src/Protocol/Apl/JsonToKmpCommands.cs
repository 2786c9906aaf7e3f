/*
 * Forwards a request string to the meter and returns the reply as text: ToAplFrame builds the
 * frame, which goes out over the shared ICommunication.
 */
using System;
using System.Linq;
using System.Reflection;
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Apl {
    public class JsonToKmpCommands {
        static readonly ILog
                Logger = LogManager.GetLog(MethodBase.GetCurrentMethod().DeclaringType);
        private ICommunication _kmpCommunication;

        public JsonToKmpCommands(ICommunication communication) {
            _kmpCommunication = communication;
        }

        public Status GetData(string request, out string answer) {
            answer = "";
            var aplRequest = request.ToAplFrame();
            var responseAplFrame = _kmpCommunication.GetData(aplRequest);
            if (responseAplFrame.Status == Status.Ack) {
                // Removing BitConverter's dashes turns bytes 0x0A, 0x1B into "0A1B"; answer stays
                // empty unless Ack.
                answer += BitConverter.ToString(responseAplFrame.ToList().ToArray()).Replace("-", "");
            }
            return responseAplFrame.Status;
        }
    }

}
