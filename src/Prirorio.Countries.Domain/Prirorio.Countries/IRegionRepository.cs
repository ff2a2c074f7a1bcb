/*
 * A region repository with only the generic repository's members.
 */
using Prirorio.Domain.Repositories;

namespace Prirorio.Countries;

public interface IRegionRepository : IRepository<Region>
{
}
