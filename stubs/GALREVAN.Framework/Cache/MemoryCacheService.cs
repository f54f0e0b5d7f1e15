// A small working replacement of the maker's framework package, which no registry serves.
using Microsoft.Extensions.Caching.Memory;

namespace GALREVAN.Framework.Cache;

/// <summary>
/// ICacheService over the process's IMemoryCache.
/// </summary>
public class MemoryCacheService : ICacheService
{
    private readonly IMemoryCache _memoryCache;

    public MemoryCacheService(IMemoryCache memoryCache)
    {
        _memoryCache = memoryCache;
    }

    public async Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory)
    {
        return (await _memoryCache.GetOrCreateAsync(key, _ => factory()))!;
    }

    public void Remove(string key) => _memoryCache.Remove(key);
}
