// Stand-in for Volo.Abp.Uow: one unit of work per request scope, saved through the EF Core context.
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Uow
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface)]
    public class UnitOfWorkAttribute : Attribute
    {
    }

    public interface IUnitOfWork
    {
        Task SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    public interface IUnitOfWorkManager
    {
        IUnitOfWork Current { get; }
    }

    [ExposeServices(typeof(IUnitOfWork), typeof(IUnitOfWorkManager))]
    public class UnitOfWork : IUnitOfWork, IUnitOfWorkManager, IScopedDependency
    {
        private readonly IServiceProvider _serviceProvider;

        public UnitOfWork(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Always this scoped instance, never null as in ABP when no unit of work is active.
        /// </summary>
        public IUnitOfWork Current => this;

        public Task SaveChangesAsync(CancellationToken cancellationToken = default)
        {
            return _serviceProvider.GetRequiredService<DbContext>().SaveChangesAsync(cancellationToken);
        }
    }
}
