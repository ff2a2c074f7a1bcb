// Stands in for the Prirorio framework (namespace Prirorio.Domain.Repositories): repositories kept in
// memory, which publish EntityChangedEventData for each entity that they insert or remove.
using Prirorio.Domain.Entities;
using Prirorio.Domain.Entities.Events;
using Prirorio.EventBus;
using Prirorio.TreeEntities;

namespace Prirorio.Domain.Repositories;

public interface IRepository<TEntity>
{
    TreeCodeGenerator<TEntity> TreeCodeGenerator { get; }

    AsyncQueryableExecuter AsyncExecuter { get; }

    Task<IQueryable<TEntity>> GetQueryableAsync(CancellationToken cancellationToken = default);

    Task<List<TEntity>> GetListAsync(CancellationToken cancellationToken = default);

    Task RemoveAllAsync();

    Task InsertManyAsync(IEnumerable<TEntity> entities);
}

public class AsyncQueryableExecuter
{
    public Task<T> FirstAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default)
        => Task.FromResult(queryable.First());
}

public class MemoryRepository<TEntity> : IRepository<TEntity>
{
    public MemoryRepository(LocalEventBus eventBus, TreeCodeGenerator<TEntity> treeCodeGenerator)
    {
        EventBus = eventBus;
        TreeCodeGenerator = treeCodeGenerator;
    }

    protected LocalEventBus EventBus { get; }

    protected List<TEntity> Items { get; } = new();

    public TreeCodeGenerator<TEntity> TreeCodeGenerator { get; }

    public AsyncQueryableExecuter AsyncExecuter { get; } = new();

    public Task<IQueryable<TEntity>> GetQueryableAsync(CancellationToken cancellationToken = default)
        => Task.FromResult(Items.AsQueryable());

    public Task<List<TEntity>> GetListAsync(CancellationToken cancellationToken = default)
        => Task.FromResult(Items.ToList());

    public async Task RemoveAllAsync()
    {
        var removed = Items.ToList();
        Items.Clear();
        await PublishChangedAsync(removed).ConfigureAwait(false);
    }

    public async Task InsertManyAsync(IEnumerable<TEntity> entities)
    {
        var inserted = entities.ToList();
        Items.AddRange(inserted);
        await PublishChangedAsync(inserted).ConfigureAwait(false);
    }

    private async Task PublishChangedAsync(IEnumerable<TEntity> entities)
    {
        foreach (var entity in entities)
        {
            await EventBus.PublishAsync(new EntityChangedEventData<TEntity>(entity)).ConfigureAwait(false);
        }
    }
}

public static class TreeExtensions
{
    /// <summary>Each node and then its Childrens, with tree code, level and parent id.</summary>
    public static List<T> FlattenWithTreeCodes<T>(this IEnumerable<T> nodes, TreeCodeGenerator<T> generator)
        where T : Entity<Guid>, ITree<T>
    {
        var codeLength = generator.GetConfiguration().CodeLength;
        var flattened = new List<T>();

        void Add(IEnumerable<T> siblings, T? parent)
        {
            var place = 0;
            foreach (var node in siblings)
            {
                node.TreeCode = parent?.TreeCode + (++place).ToString().PadLeft(codeLength, '0');
                node.TreeLevel = (parent?.TreeLevel ?? 0) + 1;
                node.ParentId = parent?.Id;
                flattened.Add(node);
                Add(node.Childrens, node);
            }
        }

        Add(nodes, null);
        return flattened;
    }
}
