/*
 * Keeps countries in memory. The host registers this class once and resolves ICountryRepository
 * and IRepository<Country> to that same instance, so both see one list.
 */
using Prirorio.DependencyInjection;
using Prirorio.Domain.Repositories;
using Prirorio.EventBus;
using Prirorio.TreeEntities;

namespace Prirorio.Countries;

[DependencyInjection(typeof(ICountryRepository), typeof(IRepository<Country>))]
public class CountryRepository : MemoryRepository<Country>, ICountryRepository
{
    public CountryRepository(LocalEventBus eventBus, TreeCodeGenerator<Country> treeCodeGenerator)
        : base(eventBus, treeCodeGenerator)
    {
    }

    public Task<List<Country>> GetListAsync(Guid? parentId, CancellationToken cancellationToken)
    {
        // Equality on Guid? lets a null parentId match the countries that have no parent.
        return Task.FromResult(Items.Where(x => x.ParentId == parentId).ToList());
    }

    public Task<IQueryable<Country>> WithParentAsync(IQueryable<Country> queryable, bool asNoTracking)
    {
        // Parent is set on the stored objects themselves, from the whole list, only as the result
        // is enumerated. An unmatched ParentId leaves Parent null.
        return Task.FromResult(queryable.AsEnumerable().Select(x =>
        {
            x.Parent = Items.FirstOrDefault(p => p.Id == x.ParentId);
            return x;
        }).AsQueryable());
    }
}
