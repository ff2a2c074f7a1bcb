// Stands in for the Prirorio framework (namespace Prirorio.Uow). The repositories keep their entities
// in memory and save each change at once, so a unit of work has nothing to commit when it ends.
namespace Prirorio.Uow;

public interface IUnitOfWorkManager
{
    IAsyncDisposable Begin();
}

public class UnitOfWorkManager : IUnitOfWorkManager
{
    public IAsyncDisposable Begin() => new UnitOfWork();

    private sealed class UnitOfWork : IAsyncDisposable
    {
        public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    }
}
