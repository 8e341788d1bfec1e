namespace Garledor.Helpers
{
    /// <summary>
    /// One shared instance of T.
    /// </summary>
    public static class Singleton<T> where T : new()
    {
        public static T Instance { get; } = new T();
    }
}
