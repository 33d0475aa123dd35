// Stand-in for Volo.Abp.Ddd.Domain (entities): the entity bases and members this project uses.
namespace Volo.Abp.Domain.Entities
{
    public interface IEntity { }

    public interface IEntity<TKey> : IEntity
    {
        TKey Id { get; }
    }

    public abstract class Entity<TKey> : IEntity<TKey>
    {
        public virtual TKey Id { get; protected set; }

        protected Entity() { }

        protected Entity(TKey id)
        {
            Id = id;
        }
    }

    /// <summary>
    /// ABP's aggregate root also carries extra properties and a concurrency stamp, but this one
    /// adds nothing.
    /// </summary>
    public abstract class AggregateRoot<TKey> : Entity<TKey>
    {
        protected AggregateRoot() { }
        protected AggregateRoot(TKey id) : base(id) { }
    }

    public class EntityNotFoundException : AbpException
    {
        public Type EntityType { get; }
        public object Id { get; }

        public EntityNotFoundException(Type entityType, object id = null)
            : base($"There is no such an entity. Entity type: {entityType.FullName}, id: {id}")
        {
            EntityType = entityType;
            Id = id;
        }
    }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    public interface IHasCreationTime
    {
        DateTime CreationTime { get; set; }
    }

    public abstract class CreationAuditedEntity<TKey> : Entity<TKey>, IHasCreationTime
    {
        public virtual DateTime CreationTime { get; set; }
    }

    public abstract class CreationAuditedAggregateRoot<TKey> : AggregateRoot<TKey>, IHasCreationTime
    {
        public virtual DateTime CreationTime { get; set; }
        protected CreationAuditedAggregateRoot() { }
        protected CreationAuditedAggregateRoot(TKey id) : base(id) { }
    }

    /// <summary>
    /// Unlike ABP's, this class adds no last-modification time or modifier, and the full-audited
    /// root below has IsDeleted with no deletion time or deleter.
    /// </summary>
    public abstract class AuditedAggregateRoot<TKey> : CreationAuditedAggregateRoot<TKey>
    {
        protected AuditedAggregateRoot() { }
        protected AuditedAggregateRoot(TKey id) : base(id) { }
    }

    public abstract class FullAuditedAggregateRoot<TKey> : AuditedAggregateRoot<TKey>
    {
        public virtual bool IsDeleted { get; set; }
        protected FullAuditedAggregateRoot() { }
        protected FullAuditedAggregateRoot(TKey id) : base(id) { }
    }
}

namespace Volo.Abp.Domain.Services
{
    using Volo.Abp.DependencyInjection;

    public abstract class DomainService : ITransientDependency { }
}
