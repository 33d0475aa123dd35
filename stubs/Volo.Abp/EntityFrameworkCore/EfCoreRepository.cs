// Stand-in for Volo.Abp.EntityFrameworkCore: a repository that hands on to EF Core.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : class, IEntity<TKey>
    {
        protected IServiceProvider ServiceProvider { get; }

        public EfCoreRepository(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        protected TDbContext DbContext => ServiceProvider.GetRequiredService<TDbContext>();

        protected DbSet<TEntity> DbSet => DbContext.Set<TEntity>();

        /// <summary>
        /// Only the tenant filter is applied here, whereas ABP also hides soft-deleted entities
        /// through its data filter.
        /// </summary>
        public virtual Task<IQueryable<TEntity>> GetQueryableAsync()
        {
            IQueryable<TEntity> query = DbSet;
            var currentTenant = ServiceProvider.GetRequiredService<ICurrentTenant>();
            if (typeof(IMultiTenant).IsAssignableFrom(typeof(TEntity)) && ServiceProvider.GetRequiredService<IDataFilter>().IsEnabled<IMultiTenant>())
            {
                var tenantId = currentTenant.Id;
                query = query.Where(e => ((IMultiTenant)e).TenantId == tenantId);
            }
            return Task.FromResult(query);
        }

        /// <summary>
        /// includeDetails is ignored throughout, so only the navigations that the EF model
        /// auto-includes are loaded, whereas ABP adds the repository's detail includes when it is
        /// true.
        /// </summary>
        public virtual async Task<List<TEntity>> GetListAsync(bool includeDetails = false, CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).ToListAsync(cancellationToken);

        public virtual async Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = false, CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).Where(predicate).ToListAsync(cancellationToken);

        public virtual async Task<long> GetCountAsync(CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).LongCountAsync(cancellationToken);

        public virtual async Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).Where(predicate).SingleOrDefaultAsync(cancellationToken);

        public virtual async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
            => await FindAsync(predicate, includeDetails, cancellationToken) ?? throw new EntityNotFoundException(typeof(TEntity));

        public virtual async Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).FirstOrDefaultAsync(predicate, cancellationToken);

        public virtual async Task<TEntity> FirstOrDefaultAsync(CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).FirstOrDefaultAsync(cancellationToken);

        public virtual async Task<TEntity> FindAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).FirstOrDefaultAsync(e => e.Id.Equals(id), cancellationToken);

        public virtual async Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
            => await FindAsync(id, includeDetails, cancellationToken) ?? throw new EntityNotFoundException(typeof(TEntity), id);

        public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            if (entity is IHasCreationTime creation && creation.CreationTime == default)
            {
                creation.CreationTime = DateTime.Now;
            }
            if (entity is IMultiTenant multiTenant && multiTenant.TenantId == null)
            {
                var tenantId = ServiceProvider.GetRequiredService<ICurrentTenant>().Id;
                typeof(TEntity).GetProperty(nameof(IMultiTenant.TenantId))?.SetValue(entity, tenantId);
            }
            var entry = await DbSet.AddAsync(entity, cancellationToken);
            await SaveAsync(autoSave, cancellationToken);
            return entry.Entity;
        }

        public virtual async Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            foreach (var entity in entities)
            {
                await InsertAsync(entity, false, cancellationToken);
            }
            await SaveAsync(autoSave, cancellationToken);
        }

        public virtual async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            if (DbContext.Entry(entity).State == EntityState.Detached)
            {
                DbSet.Update(entity);
            }
            await SaveAsync(autoSave, cancellationToken);
            return entity;
        }

        public virtual async Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            foreach (var entity in entities)
            {
                await UpdateAsync(entity, false, cancellationToken);
            }
            await SaveAsync(autoSave, cancellationToken);
        }

        /// <summary>
        /// This always removes the row and never sets IsDeleted, whereas ABP turns the deletion of
        /// a soft-delete entity into an update that sets IsDeleted.
        /// </summary>
        public virtual async Task DeleteAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            DbSet.Remove(entity);
            await SaveAsync(autoSave, cancellationToken);
        }

        public virtual async Task DeleteAsync(Expression<Func<TEntity, bool>> predicate, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            DbSet.RemoveRange(await (await GetQueryableAsync()).Where(predicate).ToListAsync(cancellationToken));
            await SaveAsync(autoSave, cancellationToken);
        }

        public virtual async Task DeleteAsync(TKey id, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            var entity = await FindAsync(id, false, cancellationToken);
            if (entity != null)
            {
                await DeleteAsync(entity, autoSave, cancellationToken);
            }
        }

        /// <summary>
        /// Without autoSave nothing is saved by this method, whereas ABP saves such changes when
        /// the current unit of work completes.
        /// </summary>
        protected virtual async Task SaveAsync(bool autoSave, CancellationToken cancellationToken)
        {
            if (autoSave)
            {
                await DbContext.SaveChangesAsync(cancellationToken);
            }
        }
    }
}
