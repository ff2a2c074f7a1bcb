/*
 * Tests the Countries module. Each test builds its own provider through PrirorioModuleHost, so the
 * singleton repositories and the memory cache start empty every time. Most tests then run every
 * registered IDataSeedContributor before checking seeding, the managers' tree names and pinyin,
 * the store's cached reads and the mapper.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Prirorio.Data;
using Prirorio.Domain.Repositories;
using Prirorio.Modules;
using Prirorio.ResourceFiles;
using Xunit;

namespace Prirorio.Countries.Domain.Tests;

/// <summary>Each job of the module, on the provider that the host builds for it, seeded from Countries.json.</summary>
public class CountriesModuleTests
{
    /// <summary>
    /// Must equal the id that the seed data gives 中国, the first root. The mapper test checks this.
    /// </summary>
    private static readonly Guid ChinaId = Guid.Parse("fcf5dc4d-2d08-4375-b0f8-dff5f1c237f7");

    /// <summary>
    /// The id of 美国, a seeded root with no children, used as an empty lookup group and as a second
    /// parent.
    /// </summary>
    private static readonly Guid UsaId = Guid.Parse("2ac4bc95-c753-4057-b605-1b141658179c");

    /// <summary>
    /// The four seeded roots in the order that store reads are expected to return them.
    /// </summary>
    private static readonly string[] Roots = ["中国", "日本", "美国", "法国"];

    private static async Task<ServiceProvider> StartAndSeedAsync()
    {
        var serviceProvider = PrirorioModuleHost.BuildServiceProvider<PrirorioCountriesDomainModule>();
        await SeedAsync(serviceProvider);
        return serviceProvider;
    }

    /// <summary>
    /// Contributors are transient, so each call resolves fresh ones. They run one after another,
    /// each with a new context.
    /// </summary>
    private static async Task SeedAsync(IServiceProvider serviceProvider)
    {
        foreach (var contributor in serviceProvider.GetServices<IDataSeedContributor>())
        {
            await contributor.SeedAsync(new DataSeedContext());
        }
    }

    [Fact]
    public void Start_registers_the_module_its_tree_configuration_and_resources()
    {
        // The provider is built without seeding. Resolving each service is the check, since
        // GetRequiredService throws for a service that is not registered.
        using var serviceProvider = PrirorioModuleHost.BuildServiceProvider<PrirorioCountriesDomainModule>();

        serviceProvider.GetRequiredService<CountryManager>();
        serviceProvider.GetRequiredService<RegionManager>();
        serviceProvider.GetRequiredService<ICountriesDataSeeder>();
        Assert.IsType<CountryStore>(serviceProvider.GetRequiredService<ICountryStore>());
        // The module gives Country codes five-digit places and a slash separator; the five is why
        // the seeded codes read 00001 and not 1.
        Assert.Equal(new(5, "/"), serviceProvider.GetRequiredService<ICountryRepository>().TreeCodeGenerator.GetConfiguration());
        Assert.Contains(serviceProvider.GetRequiredService<ResourceFileRegistrationContext>().Embedded,
            x => x == (typeof(Country).Assembly, "Prirorio/Countries/Resources"));
    }

    [Fact]
    public async Task Seed_twice_leaves_each_country_once_with_its_tree_code()
    {
        await using var serviceProvider = await StartAndSeedAsync();
        // A second seeding must not duplicate rows: the result is still one five-digit place per
        // root, 00001 to 00004, all at level 1.
        await SeedAsync(serviceProvider);

        var countries = await serviceProvider.GetRequiredService<ICountryRepository>().GetListAsync();

        Assert.Equal(["00001 1 中国", "00002 1 日本", "00003 1 美国", "00004 1 法国"],
            countries.Select(x => $"{x.TreeCode} {x.TreeLevel} {x.Name}"));
    }

    [Fact]
    public async Task CreateAsync_trims_the_name_and_gives_tree_name_and_pinyin()
    {
        await using var serviceProvider = await StartAndSeedAsync();
        var manager = serviceProvider.GetRequiredService<CountryManager>();

        // The spaces around the name are expected to be dropped, with the tree name built as
        // parent/name, 中国/北京, and the pinyin space-separated with its first letter.
        var beijing = await manager.CreateAsync(ChinaId, " 北京 ", "京", 1);
        // This country has no parent and a null short name. Its tree name is expected to be its
        // own name, and its pinyin values null.
        var paris = await manager.CreateAsync(null, "Paris", null!, 2);

        Assert.Equal(("北京", "中国/北京", "BEI JING", "B"), (beijing.Name, beijing.TreeName, beijing.Pinyin, beijing.PinyinFirst));
        Assert.Equal(("Paris", null, null), (paris.TreeName, paris.Pinyin, paris.PinyinFirst));
        Assert.Empty(beijing.Childrens);
        // A name of only white space is expected to be refused with an ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => manager.CreateAsync(null, " ", null!, 3));
    }

    [Fact]
    public async Task UpdateAsync_gives_the_tree_name_that_CreateAsync_gives_for_that_parent_and_name()
    {
        await using var serviceProvider = await StartAndSeedAsync();
        var manager = serviceProvider.GetRequiredService<CountryManager>();
        var country = await manager.CreateAsync(ChinaId, "北京", "京", 1);

        await manager.UpdateAsync(country, ChinaId, " 北京市 ", "京", 2, phoneCode: "10");
        Assert.Equal(("北京市", "中国/北京市", "BEI JING SHI", 2, "10"),
            (country.Name, country.TreeName, country.Pinyin, country.DisplayOrder, country.PhoneCode));

        // Changing only the parent re-derives the tree name from the new parent, 美国.
        await manager.UpdateAsync(country, UsaId, "北京市", "京");
        Assert.Equal("美国/北京市", country.TreeName);

        // With no parent, a country's tree name falls back to its own name.
        await manager.UpdateAsync(country, null, "北京市", "京");
        Assert.Equal(((Guid?)null, "北京市"), (country.ParentId, country.TreeName));
    }

    [Fact]
    public async Task RegionManager_gives_tree_names_on_create_and_update_and_a_region_refuses_a_country_twice()
    {
        await using var serviceProvider = await StartAndSeedAsync();
        var manager = serviceProvider.GetRequiredService<RegionManager>();
        var east = await manager.CreateAsync(null, "华东地区", "华东", 1);
        var north = await manager.CreateAsync(null, "华北地区", "华北", 2);
        // The parents are stored before any child names them by id.
        await serviceProvider.GetRequiredService<IRegionRepository>().InsertManyAsync([east, north]);

        var shanghai = await manager.CreateAsync(east.Id, "上海", "沪", 1);
        // A region's tree name is built from short names: 华东 for the root, and 华东/上海 for its
        // child.
        Assert.Equal(("华东", "华东/上海"), (east.TreeName, shanghai.TreeName));

        await manager.UpdateAsync(shanghai, east.Id, "上海市", "沪", 1);
        Assert.Equal("华东/上海市", shanghai.TreeName);
        await manager.UpdateAsync(shanghai, north.Id, "上海市", "沪", 1);
        Assert.Equal("华北/上海市", shanghai.TreeName);
        await manager.UpdateAsync(shanghai, null, "上海市", "沪", 1);
        // Without a parent, a region's tree name is its short name alone, unlike a country, whose
        // tree name is its name.
        Assert.Equal("沪", shanghai.TreeName);

        east.AddItem(ChinaId);
        // Adding the same country id to a region a second time throws a BusinessException with
        // this code.
        var exception = Assert.Throws<BusinessException>(() => east.AddItem(ChinaId));
        Assert.Equal("AlreadyExistsCountryId", exception.Code);
    }

    [Fact]
    public async Task CountryStore_reads_through_the_cache_until_its_entries_are_removed()
    {
        await using var serviceProvider = await StartAndSeedAsync();
        var repository = serviceProvider.GetRequiredService<ICountryRepository>();
        var beijing = await serviceProvider.GetRequiredService<CountryManager>().CreateAsync(ChinaId, "北京", "京", 1);
        await repository.InsertManyAsync([beijing]);
        var store = serviceProvider.GetRequiredService<ICountryStore>();

        // Reads are expected in insertion order, with 北京 after the four roots.
        Assert.Equal([.. Roots, "北京"], (await store.GetAllAsync()).Select(x => x.Name));
        Assert.Equal(Roots, (await store.GetListAsync((Guid?)null)).Select(x => x.Name));
        Assert.Equal(["北京"], (await store.GetListAsync(ChinaId)).Select(x => x.Name));
        // The list overload groups children by each parent id asked for, and a parent without
        // children gets an empty group.
        var lookup = await store.GetListAsync([ChinaId, UsaId]);
        Assert.Equal(["北京"], lookup[ChinaId].Select(x => x.Name));
        Assert.Empty(lookup[UsaId]);
        // A null list is answered under the null key with the top-level countries.
        Assert.Equal(Roots, (await store.GetListAsync((List<Guid>?)null))[null].Select(x => x.Name));

        (await repository.GetListAsync()).Single(x => x.Id == ChinaId).Name = "中华";
        // GetListAsync hands out the stored objects, so the rename changes the repository's China
        // itself. The store still gives the earlier 中国 until RemoveAsync clears its entries.
        Assert.Contains(await store.GetAllAsync(), x => x.Name == "中国");
        await store.RemoveAsync();
        Assert.Contains(await store.GetAllAsync(), x => x.Name == "中华");
    }

    [Fact]
    public async Task A_country_inserted_through_the_repository_shows_in_the_next_read()
    {
        await using var serviceProvider = await StartAndSeedAsync();
        var store = serviceProvider.GetRequiredService<ICountryStore>();
        // These two reads are made before the insert, so the store has already answered them once.
        Assert.Empty(await store.GetListAsync(ChinaId));
        Assert.Equal(Roots, (await store.GetAllAsync()).Select(x => x.Name));

        var beijing = await serviceProvider.GetRequiredService<CountryManager>().CreateAsync(ChinaId, "北京", "京", 1);
        // InsertManyAsync publishes an EntityChangedEventData for each inserted country. The next
        // reads must show 北京 without any call to RemoveAsync.
        await serviceProvider.GetRequiredService<ICountryRepository>().InsertManyAsync([beijing]);

        Assert.Equal(["北京"], (await store.GetListAsync(ChinaId)).Select(x => x.Name));
        Assert.Equal([.. Roots, "北京"], (await store.GetAllAsync()).Select(x => x.Name));
    }

    [Fact]
    public async Task Mapper_maps_a_country_to_a_CountryEto_with_the_same_values()
    {
        await using var serviceProvider = await StartAndSeedAsync();
        // The first stored country is the first seeded root, 中国.
        var china = (await serviceProvider.GetRequiredService<IRepository<Country>>().GetListAsync()).First();

        var eto = serviceProvider.GetRequiredService<IMapper>().Map<CountryEto>(china);

        Assert.Equal(ChinaId, eto.Id);
        // Assert.Equivalent checks each public member of the ETO against the country's member of
        // the same name. Every ETO property must therefore map to an equal value.
        Assert.Equivalent(eto, china);
    }
}
