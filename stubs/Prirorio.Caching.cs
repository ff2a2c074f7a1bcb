// Stands in for the Prirorio framework (namespace Prirorio.Caching): a typed cache that keeps its items
// as JSON under "CacheName:key" in Microsoft's IDistributedCache (MemoryDistributedCache).
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.Caching.Distributed;

namespace Prirorio.Caching;

[AttributeUsage(AttributeTargets.Class)]
public class CacheNameAttribute : Attribute
{
    public CacheNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}

public interface IDistributedCache<TItem>
    where TItem : class
{
    Task<TItem> GetOrAddAsync(string key, Func<Task<TItem>> factory,
        Func<DistributedCacheEntryOptions>? optionsFactory = null, CancellationToken cancellationToken = default);

    Task<KeyValuePair<string, TItem?>[]> GetOrAddManyAsync(IEnumerable<string> keys,
        Func<IEnumerable<string>, Task<List<KeyValuePair<string, TItem>>>> factory,
        Func<DistributedCacheEntryOptions>? optionsFactory = null, CancellationToken cancellationToken = default);

    Task RemoveAsync(string key, CancellationToken cancellationToken = default);
}

public class DistributedCache<TItem> : IDistributedCache<TItem>
    where TItem : class
{
    private static readonly string CacheName = typeof(TItem).GetCustomAttribute<CacheNameAttribute>()!.Name;

    private readonly IDistributedCache _cache;

    public DistributedCache(IDistributedCache cache)
    {
        _cache = cache;
    }

    public async Task<TItem> GetOrAddAsync(string key, Func<Task<TItem>> factory,
        Func<DistributedCacheEntryOptions>? optionsFactory = null, CancellationToken cancellationToken = default)
    {
        var item = await GetAsync(key, cancellationToken).ConfigureAwait(false);
        if (item is null)
        {
            item = await factory().ConfigureAwait(false);
            await SetAsync(key, item, optionsFactory, cancellationToken).ConfigureAwait(false);
        }

        return item;
    }

    public async Task<KeyValuePair<string, TItem?>[]> GetOrAddManyAsync(IEnumerable<string> keys,
        Func<IEnumerable<string>, Task<List<KeyValuePair<string, TItem>>>> factory,
        Func<DistributedCacheEntryOptions>? optionsFactory = null, CancellationToken cancellationToken = default)
    {
        var items = new Dictionary<string, TItem?>();
        foreach (var key in keys)
        {
            items[key] = await GetAsync(key, cancellationToken).ConfigureAwait(false);
        }

        var missing = items.Where(x => x.Value is null).Select(x => x.Key).ToList();
        if (missing.Count > 0)
        {
            foreach (var pair in await factory(missing).ConfigureAwait(false))
            {
                items[pair.Key] = pair.Value;
                await SetAsync(pair.Key, pair.Value, optionsFactory, cancellationToken).ConfigureAwait(false);
            }
        }

        return items.ToArray();
    }

    public Task RemoveAsync(string key, CancellationToken cancellationToken = default)
        => _cache.RemoveAsync($"{CacheName}:{key}", cancellationToken);

    private async Task<TItem?> GetAsync(string key, CancellationToken cancellationToken)
    {
        var bytes = await _cache.GetAsync($"{CacheName}:{key}", cancellationToken).ConfigureAwait(false);
        return bytes is null ? null : JsonSerializer.Deserialize<TItem>(bytes);
    }

    private Task SetAsync(string key, TItem item, Func<DistributedCacheEntryOptions>? optionsFactory,
        CancellationToken cancellationToken)
        => _cache.SetAsync($"{CacheName}:{key}", JsonSerializer.SerializeToUtf8Bytes(item),
            optionsFactory?.Invoke() ?? new DistributedCacheEntryOptions(), cancellationToken);
}
