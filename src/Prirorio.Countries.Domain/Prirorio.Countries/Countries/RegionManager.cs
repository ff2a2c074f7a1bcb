/*
 * Builds and modifies Region entities in memory, computing each one's TreeName from its parent's
 * stored TreeName; neither method saves the region, so the caller must persist the returned
 * instance. Both methods find the parent by id through the repository's queryable, project only
 * its TreeName, and join it with the separator from the tree code generator's configuration.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Prirorio.Domain.Services;
using Prirorio.IdGenerator;
using Microsoft.Extensions.Caching.Distributed;

namespace Prirorio.Countries;

public class RegionManager : DomainService
{
    private readonly IRegionRepository _regionRepository;

    public RegionManager(IRegionRepository regionRepository)
    {
        _regionRepository = regionRepository;
    }

    public async Task<Region> CreateAsync(
        Guid? parentId,
        string name,
        string shortname,
        int displayOrder,
        CancellationToken cancellationToken = default)
    {
        var region = new Region(
            GuidGenerator.Create(),
            parentId,
            name,
            shortname,
            displayOrder
        );

        // A child's TreeName is the parent's TreeName, then the separator, then the child's Name;
        // for example, parent TreeName P and name N give P, separator, N. A root uses ShortName
        // when it is not null, and Name otherwise.
        if (region.ParentId is not null)
        {
            var parentName = await _regionRepository.AsyncExecuter.FirstAsync(
                    (await _regionRepository.GetQueryableAsync(cancellationToken).ConfigureAwait(false))
                    .Where(x => x.Id == region.ParentId)
                    .Select(x => new
                    {
                        x.TreeName
                    }),
                    cancellationToken).ConfigureAwait(false);
            var treeNameConfiguration = _regionRepository.TreeCodeGenerator.GetConfiguration();
            region.TreeName = $"{parentName.TreeName}{treeNameConfiguration.Separator}{region.Name}";
        }
        else
        {
            region.TreeName = region.ShortName ?? region.Name;
        }

        return region;
    }

    public async Task<Region> UpdateAsync(
        Region region,
        Guid? parentId,
        string name,
        string shortname,
        int displayOrder,
        CancellationToken cancellationToken = default)
    {
        var treeNameConfiguration = _regionRepository.TreeCodeGenerator.GetConfiguration();
        var parentName = string.Empty;
        // ParentId is assigned before the lookup because the query filters on region.ParentId.
        region.ParentId = parentId;
        if (region.ParentId is not null)
        {
            parentName = (await _regionRepository.AsyncExecuter.FirstAsync(
                (await _regionRepository.GetQueryableAsync(cancellationToken).ConfigureAwait(false))
                .Where(x => x.Id == region.ParentId)
                .Select(x => new
                {
                    x.TreeName
                }),
                cancellationToken).ConfigureAwait(false)).TreeName;
        }

        region.Name = name;
        region.ShortName = shortname;
        // An empty parentName marks a root, since it stays empty whenever parentId is null.
        region.TreeName = parentName == string.Empty
            ? (region.ShortName ?? region.Name)
            : $"{parentName}{treeNameConfiguration.Separator}{region.Name}";

        region.DisplayOrder = displayOrder;
        return region;
    }
}
