using Garledor.Core.Http;

namespace Garledor.Core.Services
{
    /// <summary>
    /// One service of each type, with the factory that cancels its requests.
    /// </summary>
    public abstract class RestService<TService, TModel> where TService : new()
    {
        public static TService Instance { get; } = new TService();

        public static RequestFactory Factory { get; } = new RequestFactory();
    }
}
