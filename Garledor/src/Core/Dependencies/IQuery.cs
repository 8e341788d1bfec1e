/*
 * Declares a chainable query: every condition, paging and ordering method returns an IQuery, so
 * calls can follow one another, and Add also takes a whole other query.
 */
namespace Garledor.Core.Dependencies
{
    /// <summary>
    /// Query built by chained conditions, read by IService.ReadAll.
    /// </summary>
    public interface IQuery
    {
        IQuery Add(string property, object value);
        IQuery Equal(string property, object value);
        IQuery NotEqual(string property, object value);
        IQuery GreaterThan(string property, object value);
        IQuery GreaterThanOrEqual(string property, object value);
        IQuery LowerThan(string property, object value);
        IQuery LowerThanOrEqual(string property, object value);
        IQuery ContainedIn(string property, object value);
        IQuery NotContainedIn(string property, object value);
        IQuery Skip(int value);
        IQuery Limit(int value);
        IQuery OrderBy(string property);
        IQuery OrderByDescending(string property);
        IQuery Add(IQuery query);
    }
}
