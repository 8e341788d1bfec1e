using System.Threading;

namespace Garledor.Core.Http
{
    /// <summary>
    /// Holds the cancellation of one service's requests in flight.
    /// </summary>
    public class RequestFactory
    {
        CancellationTokenSource source = new CancellationTokenSource();

        public CancellationToken Token => source.Token;

        /// <summary>
        /// Cancels the requests started so far; later requests run on a new token.
        /// </summary>
        public void CancelRequests()
        {
            var cancelled = Interlocked.Exchange(ref source, new CancellationTokenSource());
            cancelled.Cancel();
        }
    }
}
