/*
 * A country repository that adds a list of one parent's children, where null means the top-level
 * countries, and a step that fills Parent on each country of a query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Prirorio.Domain.Repositories;

namespace Prirorio.Countries;

public interface ICountryRepository : IRepository<Country>
{
    Task<List<Country>> GetListAsync(
        Guid? parentId,
        CancellationToken cancellationToken);

    Task<IQueryable<Country>> WithParentAsync(
        IQueryable<Country> queryable,
        bool asNoTracking);
}
