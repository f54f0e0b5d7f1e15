// A small working replacement of the maker's framework package, which no registry serves.
namespace GALREVAN.Framework.Cache;

public interface ICacheService
{
    /// <summary>
    /// Runs the factory on a miss and keeps whatever it returns, null included.
    /// </summary>
    Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory);

    void Remove(string key);
}
