/*
 * A country is a node in a tree. ParentId and Parent link it to its parent, Childrens holds its
 * children, and TreeCode and TreeLevel hold its place in the tree. The constructor never sets
 * TreeName; CountryManager computes it from the parent's TreeName.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

using Prirorio.TreeEntities;
using Prirorio.Domain.Entities;

namespace Prirorio.Countries;

public class Country : Entity<Guid>, ITree<Country>
{
    public virtual string TreeCode { get; set; }

    public virtual int TreeLevel { get; set; }

    public virtual Guid? ParentId { get; set; }

    /// <summary>
    /// Parent and Childrens refer to each other, so leaving both out of JSON keeps serialization
    /// from looping through the tree.
    /// </summary>
    [JsonIgnore]
    public virtual Country Parent { get; set; }

    [JsonIgnore]
    public virtual ICollection<Country> Childrens { get; set; }

    public virtual string Name { get; set; }

    public virtual string ShortName { get; set; }

    /// <summary>
    /// Holds the names of the ancestors and this node, joined by the tree separator: "A/B" for B
    /// under A.
    /// </summary>
    public string TreeName { get; set; }

    public virtual int DisplayOrder { get; set; }

    public string Pinyin { get; set; }

    public string PinyinFirst { get; set; }

    public string PhoneCode { get; set; }

    public string ZipCode { get; set; }

    public string AreaCode { get; set; }

    public string Lng { get; set; }

    public string Lat { get; set; }

    public Country()
    {
        // Starting with an empty collection lets callers add children without a null check.
        Childrens = new Collection<Country>();
    }

    public Country(
        Guid id,
        Guid? parentId,
        string name,
        string shortName = null,
        int displayOrder = 0,
        string pinyin = null,
        string pinyinFirst = null,
        string phoneCode = null,
        string zipCode = null,
        string areaCode = null,
        string lng = null,
        string lat = null
        ) : this()
    {
        Id = id;
        ParentId = parentId;
        // A null or whitespace name is rejected here, while every other field may stay null; the
        // name is not trimmed at this point.
        Name = Check.NotNullOrWhiteSpace(name, nameof(name));
        ShortName = shortName;
        DisplayOrder = displayOrder;
        Pinyin = pinyin;
        PinyinFirst = pinyinFirst;
        PhoneCode = phoneCode;
        ZipCode = zipCode;
        AreaCode = areaCode;
        Lng = lng;
        Lat = lat;
    }
}
