/*
 * A serializable list of countries, cached under the name "Countries", that can be filled from any
 * sequence of countries.
 */
using System;
using System.Collections.Generic;

using Prirorio.Caching;

namespace Prirorio.Countries;

[Serializable]
[CacheName("Countries")]
public class CountryCacheItems : List<Country>
{
    public CountryCacheItems()
    {
    }

    public CountryCacheItems(IEnumerable<Country> countries)
    {
        AddRange(countries);
    }
}
