/*
 * Physical-layer contract: Send takes a whole KmpFrame. Received frames and failures come back as
 * KmpFrame through the NewFrame and OnError events, and PreAmble and Timeout are exposed
 * alongside.
 */
using System;
using Keystone.Protocol.Frame;

namespace Keystone.Protocol.Phl
{
    internal interface IPhysical
    {
        void Send(KmpFrame data);

        void PreAmble();

        int Timeout { get; set; }

        event Action<KmpFrame> NewFrame;

        event Action<KmpFrame> OnError;
    }
}
