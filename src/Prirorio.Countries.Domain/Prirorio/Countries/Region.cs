/*
 * Models an administrative region as a tree node with parent and child links, a tree code and a
 * level, plus a set of items that tie the region to countries. AddItem lets a country be attached
 * at most once per region and raises a business error on a repeat. RegionItem is the link row, and
 * every new instance gets a fresh Guid id.
 */
using Prirorio.Domain.Entities;
using Prirorio.TreeEntities;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;


namespace Prirorio.Countries;

/// <summary>
///     行政区域
/// </summary>
public class Region : Entity<Guid>, ITree<Region>
{
    /// <summary>
    ///     树形编码
    /// </summary>
    public virtual string? TreeCode { get; set; }

    /// <summary>
    ///     树层级
    /// </summary>
    public virtual int TreeLevel { get; set; }

    /// <summary>
    ///     父级Id
    /// </summary>
    public virtual Guid? ParentId { get; set; }

    /// <summary>
    ///     父级节点
    /// </summary>
    [JsonIgnore]
    public virtual Region? Parent { get; set; }

    /// <summary>
    ///     子集节点
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<Region> Childrens { get; set; }

    /// <summary>
    ///     名称
    /// </summary>
    public virtual string Name { get; set; }

    /// <summary>
    ///     简称
    /// </summary>
    public virtual string? ShortName { get; set; }

    public string? TreeName { get; set; }

    /// <summary>
    ///     排序
    /// </summary>
    public virtual int DisplayOrder { get; set; }

    /// <summary>
    ///     行政子项目（电话区号，邮政编码，地区代码）
    /// </summary>
    public virtual ICollection<RegionItem> Items { get; set; }

    public Region()
    {
        // Both collections are created here, so navigation lists on a new entity are never null.
        Childrens = new Collection<Region>();
        Items = new Collection<RegionItem>();
    }

    /// <summary>
    /// This constructor chains to the parameterless one first, so the collections exist before the
    /// fields are set. The name is checked for null or blank last, after the other values are
    /// assigned.
    /// </summary>
    public Region(
        Guid id,
        Guid? parentId,
        string name,
        string? shortName = null,
        int displayOrder = 0) : this()
    {
        Id = id;
        ParentId = parentId;
        ShortName = shortName;
        DisplayOrder = displayOrder;
        Name = Check.NotNullOrWhiteSpace(name, nameof(name));
    }

    /// <summary>
    ///     添加子项目
    /// </summary>
    /// <param name="countryId"></param>
    /// <returns></returns>
    public RegionItem AddItem(Guid countryId)
    {
        // Duplicates are detected only among the items currently held in the Items collection.
        if (!Items.Any(x => x.CountryId == countryId))
        {
            // The new item takes this region's current Id as its RegionId, so Id must already be
            // set when items are added.
            var item = new RegionItem(Id, countryId);
            Items.Add(item);
            return item;
        }

        throw new BusinessException("AlreadyExistsCountryId", "已存在相同的行政区域", null, null, LogLevel.Warning);
    }
}

public class RegionItem : Entity<Guid>
{
    public Guid RegionId { get; set; }

    [JsonIgnore] public Region Region { get; set; } = default!;

    public Guid CountryId { get; set; }

    [JsonIgnore] public Country Country { get; set; } = default!;

    public RegionItem()
    {
        // Every item gets its own new Guid, including items built by the two-argument constructor,
        // which chains here.
        Id = Guid.NewGuid();
    }

    public RegionItem(Guid regionId, Guid countryId) : this()
    {
        RegionId = regionId;
        CountryId = countryId;
    }
}
