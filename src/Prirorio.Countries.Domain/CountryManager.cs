/*
 * Builds new Country entities and applies edits to existing ones, then returns them without
 * saving. Both methods trim the name first. When no pinyin is given and the name starts with a
 * Chinese character, both derive pinyin. Both build TreeName from the parent's stored TreeName and
 * the configured tree separator. The parent is read from the repository, so it must already exist
 * for the FirstAsync query to return a row.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using TinyPinyin;

using Prirorio.Domain.Services;
using Prirorio.TreeEntities;

namespace Prirorio.Countries;

public class CountryManager : DomainService
{
    private readonly ICountryRepository _countryRepository;

    public CountryManager(
        ICountryRepository countryRepository
        )
    {
        _countryRepository = countryRepository;
    }

    public async Task<Country> CreateAsync(
        Guid? parentId,
        string name,
        string shortName,
        int displayOrder,
        string pinyin = null,
        string pinyinFirst = null,
        string phoneCode = null,
        string zipCode = null,
        string areaCode = null,
        string lng = null,
        string lat = null,
        CancellationToken cancellationToken = default
        )
    {
        // Trimming comes first, so the pinyin and TreeName steps both use the trimmed name; a null
        // name throws here.
        name = name.Trim();

        // Pinyin is derived only when the caller gave none, and in that case a supplied
        // pinyinFirst is replaced too.
        if (pinyin.IsNullOrWhiteSpace())
        {
            // Any exception is swallowed, such as name[0] on an empty name, and pinyin and
            // pinyinFirst keep their given values.
            try
            {
                if (PinyinHelper.IsChinese(name[0]))
                {
                    pinyin = PinyinHelper.GetPinyin(name, " ");
                    // Syllables are joined by spaces, so the first character of the whole string
                    // is the first letter of the first syllable.
                    pinyinFirst = pinyin[0].ToString();
                }
            }
            catch
            {
            }
        }

        var country = new Country(
            GuidGenerator.Create(),
            parentId,
            name,
            shortName,
            displayOrder,
            pinyin,
            pinyinFirst,
            phoneCode,
            zipCode,
            areaCode,
            lng,
            lat
            );

        if (country.ParentId != null)
        {
            // Projecting only TreeName reads the parent's path without loading the full parent
            // entity.
            var treeNamePrefix = await _countryRepository.AsyncExecuter.FirstAsync(
                (await _countryRepository.GetQueryableAsync(cancellationToken).ConfigureAwait(false))
                .Where(x => x.Id == country.ParentId)
                .Select(x => new { x.TreeName }),
                cancellationToken).ConfigureAwait(false);

            var config = _countryRepository.TreeCodeGenerator.GetConfiguration();
            // With the "/" separator configured for Country, a child "B" under a parent whose
            // TreeName is "A" gets "A/B".
            country.TreeName = $"{treeNamePrefix.TreeName}{config.Separator}{country.Name}";
        }
        else
        {
            // A root country's path is just its own name.
            country.TreeName = country.Name;
        }

        return country;
    }

    public async Task<Country> UpdateAsync(
        Country country,
        Guid? parentId,
        string name,
        string shortname,
        int displayOrder = 0,
        string pinyin = null,
        string pinyinFirst = null,
        string phoneCode = null,
        string zipCode = null,
        string areaCode = null,
        string lng = null,
        string lat = null,
        CancellationToken cancellationToken = default
        )
    {
        var config = _countryRepository.TreeCodeGenerator.GetConfiguration();

        var treeNamePrefix = string.Empty;
        // ParentId is set before the lookup, so passing null turns the country into a root.
        country.ParentId = parentId;
        if (country.ParentId != null)
        {
            var prefix = await _countryRepository.AsyncExecuter.FirstAsync(
                (await _countryRepository.GetQueryableAsync(cancellationToken).ConfigureAwait(false))
                .Where(x => x.Id == country.ParentId)
                .Select(x => new { x.TreeName }),
                cancellationToken).ConfigureAwait(false);

            treeNamePrefix = prefix.TreeName;
        }

        name = name.Trim();
        country.Name = name;
        country.ShortName = shortname;
        // The root case is chosen by the empty prefix, so a parent whose stored TreeName is empty
        // gives the same result as having no parent.
        country.TreeName = treeNamePrefix == string.Empty ? country.Name : $"{treeNamePrefix}{config.Separator}{country.Name}";

        if (pinyin.IsNullOrWhiteSpace())
        {
            try
            {
                if (PinyinHelper.IsChinese(name[0]))
                {
                    pinyin = PinyinHelper.GetPinyin(name, " ");
                    pinyinFirst = pinyin[0].ToString();
                }
            }
            catch
            {
            }
        }

        // Each remaining field is overwritten with its argument, so a null or default argument
        // clears the stored value.
        country.DisplayOrder = displayOrder;
        country.Pinyin = pinyin;
        country.PinyinFirst = pinyinFirst;
        country.PhoneCode = phoneCode;
        country.ZipCode = zipCode;
        country.AreaCode = areaCode;
        country.Lng = lng;
        country.Lat = lat;

        return country;
    }
}
