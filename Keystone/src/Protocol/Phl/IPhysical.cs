/*
 * Physical-layer contract: a frame given to Send comes back as the same object, through NewFrame
 * on a reply or through OnError on failure.
 */
using System;
using Keystone.Protocol.Frame;

namespace Keystone.Protocol.Phl
{
    public interface IPhysical
    {
        event Action<KmpFrame> NewFrame;
        event Action<KmpFrame> OnError; //passes the frame with an error!
        int Timeout { get; set; }
        TimeoutMode TimeoutMode { get; set; }
        void Send(KmpFrame frame);
        void PreAmble();
    }
}
