/*
 * Keeps regions in memory. Because the attribute names no types, the host registers this class
 * only under IRegionRepository, the interface named after the class.
 */
using Prirorio.DependencyInjection;
using Prirorio.Domain.Repositories;
using Prirorio.EventBus;
using Prirorio.TreeEntities;

namespace Prirorio.Countries;

[DependencyInjection]
public class RegionRepository : MemoryRepository<Region>, IRegionRepository
{
    public RegionRepository(LocalEventBus eventBus, TreeCodeGenerator<Region> treeCodeGenerator)
        : base(eventBus, treeCodeGenerator)
    {
    }
}
