/*
 * Serves country lists from a distributed cache and loads them from the repository inside a new
 * unit of work only when an entry has to be built. Entries last 30 days. The full list is stored
 * under the fixed key "All", and each parent's list is stored under the parent id's string form,
 * with a null parent stored as Guid.Empty. The batch overload fetches several parent keys in one
 * call and regroups the result into a lookup. Each remove method evicts one entry and leaves all
 * other keys in place, so data changed under one parent needs its own call.
 */
using Prirorio.Caching;
using Prirorio.DependencyInjection;
using Prirorio.Uow;
using Microsoft.Extensions.Caching.Distributed;

namespace Prirorio.Countries;

/// <inheritdoc cref="ICountryStore" />
[DependencyInjection]
public class CountryStore : ICountryStore
{
    /// <summary>
    /// This is not a Guid string, so it cannot clash with the per-parent keys.
    /// </summary>
    private const string AllCacheKey = "All";

    public CountryStore(IUnitOfWorkManager unitOfWorkManager, ICountryRepository countryRepository,
        IDistributedCache<CountryCacheItems> cache)
    {
        UnitOfWorkManager = unitOfWorkManager;
        CountryRepository = countryRepository;
        Cache = cache;
    }

    protected IUnitOfWorkManager UnitOfWorkManager { get; }

    protected ICountryRepository CountryRepository { get; }

    protected IDistributedCache<CountryCacheItems> Cache { get; }

    public async Task<IEnumerable<Country>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        return await Cache.GetOrAddAsync(AllCacheKey, async () =>
        {
            // The unit of work is opened inside the loader, so no database work starts unless the
            // loader runs.
            await using var uow = UnitOfWorkManager.Begin();
            var countries = await CountryRepository.GetListAsync(cancellationToken: cancellationToken)
                .ConfigureAwait(false);
            return new CountryCacheItems(countries);
        }, () => new DistributedCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(30)
        }, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task<IEnumerable<Country>> GetListAsync(Guid? parentId = null,
        CancellationToken cancellationToken = default)
    {
        // A null parent and Guid.Empty map to the same key, so both read the top-level list.
        var cacheKey = $"{parentId ?? Guid.Empty}";
        return await Cache.GetOrAddAsync(cacheKey, async () =>
        {
            await using var uow = UnitOfWorkManager.Begin();
            var countries = await CountryRepository.GetListAsync(parentId, cancellationToken).ConfigureAwait(false);
            return new CountryCacheItems(countries);
        }, () => new DistributedCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(30)
        }, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task<ILookup<Guid?, Country>> GetListAsync(List<Guid>? parentIds = null,
        CancellationToken cancellationToken = default)
    {
        // A null or empty list is treated as a request for the top-level countries only.
        if (parentIds == null || !parentIds.Any()) parentIds = new List<Guid> { Guid.Empty };
        var values = await Cache.GetOrAddManyAsync(parentIds.Select(x => $"{x}").ToList(), async keys =>
        {
            var list = new List<KeyValuePair<string, CountryCacheItems>>();

            await using var uow = UnitOfWorkManager.Begin();

            var q = await CountryRepository.WithParentAsync(await CountryRepository.GetQueryableAsync().ConfigureAwait(false), false).ConfigureAwait(false);
            // Each key is parsed back into a Guid, and a null ParentId is compared as Guid.Empty
            // to match the key format.
            q = q.Where(x => keys.Select(k => new Guid(k)).Contains(x.ParentId ?? Guid.Empty));
            var countries = await q.ToListAsync(cancellationToken).ConfigureAwait(false);

            // Group keys use the same string format as the requested keys, so each pair lands on
            // its own entry. A requested parent with no children produces no pair.
            var group = countries.GroupBy(x => $"{x.ParentId ?? Guid.Empty}");
            list.AddRange(group
                .Select(x => new KeyValuePair<string, CountryCacheItems>(x.Key, new CountryCacheItems(x))));
            return list;
        }, () => new DistributedCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(30)
        }, cancellationToken: cancellationToken).ConfigureAwait(false);

        // Entries with no value are skipped. The lookup is keyed by the raw ParentId, so top-level
        // countries sit under null, not under Guid.Empty.
        return values.Where(x => x.Value != null).SelectMany(x => x.Value).ToLookup(x => x.ParentId);
    }

    public async Task RemoveAsync(
        CancellationToken cancellationToken = default)
    {
        // Only the full list is evicted here.
        await Cache.RemoveAsync(AllCacheKey, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task RemoveAsync(Guid? parentId,
        CancellationToken cancellationToken = default)
    {
        var cacheKey = $"{parentId ?? Guid.Empty}";
        await Cache.RemoveAsync(cacheKey, cancellationToken: cancellationToken).ConfigureAwait(false);
    }
}
