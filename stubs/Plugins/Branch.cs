// Stand-in of BranchXamarinSDK (deep-linking sessions), not served by NuGet: the session callback
// interface and its error, as Garledor's Framework/App.cs implements them. No Branch service runs here.
using System.Collections.Generic;

namespace BranchXamarinSDK
{
    public interface IBranchSessionInterface
    {
        void InitSessionComplete(Dictionary<string, object> data);

        void CloseSessionComplete();

        void SessionRequestError(BranchError error);
    }

    public class BranchError { }
}
