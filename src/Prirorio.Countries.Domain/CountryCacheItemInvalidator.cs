/*
 * Clears three country store entries whenever a Country changes: the entry removed by the
 * parameterless call, the changed country's own entry and its parent's entry.
 */
using System.Threading.Tasks;

using Prirorio.DependencyInjection;
using Prirorio.EventBus;
using Prirorio.Domain.Entities.Events;

namespace Prirorio.Countries;

[DependencyInjection(DependencyInjectionInclude.Interfaces)]
public class CountryCacheItemInvalidator : ILocalEventHandler<EntityChangedEventData<Country>>
{
    private readonly ICountryStore _countryStore;

    public CountryCacheItemInvalidator(
        ICountryStore countryStore
        )
    {
        _countryStore = countryStore;
    }

    public async Task HandleEventAsync(EntityChangedEventData<Country> eventData)
    {
        await _countryStore.RemoveAsync().ConfigureAwait(false);
        await _countryStore.RemoveAsync(eventData.Entity.Id).ConfigureAwait(false);
        // For a top-level country, ParentId is null and is passed as is.
        await _countryStore.RemoveAsync(eventData.Entity.ParentId).ConfigureAwait(false);
    }
}
