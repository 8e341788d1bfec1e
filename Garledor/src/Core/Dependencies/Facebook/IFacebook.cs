/*
 * Facebook account checks, creation and posting; posting comes async with explicit token and user
 * id, or synchronous where both may be omitted.
 */
using System.Threading.Tasks;

namespace Garledor.Core.Dependencies.Facebook
{
    public interface IFacebook
    {
        Task<bool> ExistFacebookAccount();

        Task<bool> CreateFacebookAccount();

        Task<bool> PostOnFacebook(string message, string facebookTokenString, string facebookUserId);

        bool FacebookPosting(string message, string tokenString = null, string fbId = null);
    }
}
