/*
 * Timer contract: SetTimeout sets the period, Start, Stop and Restart control the timer, and
 * Elapsed is raised when it runs out.
 */
using System;

namespace Keystone.Protocol.Phl
{
    internal interface ITimer
    {
        void SetTimeout(int timeout);

        void Start();

        void Stop();

        void Restart();

        event Action Elapsed;
    }
}
