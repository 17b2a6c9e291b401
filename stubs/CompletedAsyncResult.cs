// Stand-in helper for the XNA Xbox services below (GamerServices, Storage): an IAsyncResult that is
// complete from the start, because the stand-ins finish each request at once on the caller's thread.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework
{
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(true);

        public CompletedAsyncResult(object asyncState, object value)
        {
            AsyncState = asyncState;
            Value = value;
        }

        /// <summary>What the request produced (a device, a container, a button index).</summary>
        public object Value { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}
