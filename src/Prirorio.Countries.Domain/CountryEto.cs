/*
 * A serializable flat copy of a country: its id, tree placement, names, pinyin, display order,
 * codes and coordinates. It holds no Parent or Childrens references. The mapper test expects every
 * property here to equal the country's member of the same name.
 */
using System;

namespace Prirorio.Countries;

[Serializable]
public class CountryEto
{
    public Guid Id { get; set; }

    public string TreeCode { get; set; }

    public int TreeLevel { get; set; }

    /// <summary>
    /// Null for a top-level country.
    /// </summary>
    public Guid? ParentId { get; set; }

    public string Name { get; set; }

    public string ShortName { get; set; }

    public string TreeName { get; set; }

    public int DisplayOrder { get; set; }

    public string Pinyin { get; set; }

    public string PinyinFirst { get; set; }

    public string PhoneCode { get; set; }

    public string ZipCode { get; set; }

    public string AreaCode { get; set; }

    public string Lng { get; set; }

    public string Lat { get; set; }
}
