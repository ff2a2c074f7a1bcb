/*
 * Contract for reading and removing countries, either all at once or filtered by parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prirorio.Countries;

public interface ICountryStore
{
    Task<IEnumerable<Country>> GetAllAsync(
        CancellationToken cancellationToken = default);

    Task<IEnumerable<Country>> GetListAsync(
        Guid? parentId = default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Overload for several parents at once, returning the countries grouped by their parent id in
    /// a lookup.
    /// </summary>
    Task<ILookup<Guid?, Country>> GetListAsync(
        List<Guid>? parentIds = default,
        CancellationToken cancellationToken = default);

    Task RemoveAsync(CancellationToken cancellationToken = default);

    Task RemoveAsync(
        Guid? parentId,
        CancellationToken cancellationToken = default);
}
