using System.Threading;

namespace RSSPopper
{
    /// <summary>
    /// Git away from only working during OnStartupComplete().
    /// </summary>
    public class WaitForUIThread : System.IDisposable
    {
        private System.Threading.Timer _timer;
        private Connect _outlookAddInConnect;

        public WaitForUIThread(Connect outlookAddInConnect)
        {
            _outlookAddInConnect = outlookAddInConnect;
            // First call comes 2000 ms after construction, then every 2000 ms on a pool thread,
            // until Dispose.
            _timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), null, 2000, 2000);
        }

        ~WaitForUIThread()
        {
            Dispose();
        }

        /// <summary>
        /// Method which gets called by the timer regularly.
        /// </summary>
        /// <param name="state"></param>
        public void OnTimer(object state)
        {
            // Runs on every tick, so setup must tolerate repeated calls; a tick queued before
            // Dispose may still come after it and then finds no add-in.
            Connect outlookAddInConnect = _outlookAddInConnect;
            if (outlookAddInConnect != null)
                outlookAddInConnect.InitRssPopperToolbar();
        }

        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                // Clearing the field makes later Dispose calls, including the finalizer's, skip
                // this.
                _timer = null;
            }
            _outlookAddInConnect = null;
        }

    }
}
