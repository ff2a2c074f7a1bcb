// Stands in for the Prirorio framework (namespace Prirorio.EventBus): a local bus that hands an event
// to every handler registered for its type.
using Microsoft.Extensions.DependencyInjection;

namespace Prirorio.EventBus;

public interface ILocalEventHandler<in TEvent>
{
    Task HandleEventAsync(TEvent eventData);
}

public class LocalEventBus
{
    private readonly IServiceProvider _serviceProvider;

    public LocalEventBus(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task PublishAsync<TEvent>(TEvent eventData)
    {
        foreach (var handler in _serviceProvider.GetServices<ILocalEventHandler<TEvent>>())
        {
            await handler.HandleEventAsync(eventData).ConfigureAwait(false);
        }
    }
}
