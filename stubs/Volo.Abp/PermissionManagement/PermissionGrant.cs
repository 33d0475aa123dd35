// Stand-in for Volo.Abp.PermissionManagement: permission grants of a provider (ProviderName "R" = role, ProviderKey = role name).
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.PermissionManagement
{
    public class PermissionGrant : Entity<Guid>, IMultiTenant
    {
        public virtual Guid? TenantId { get; protected set; }
        public virtual string Name { get; protected set; }
        public virtual string ProviderName { get; protected set; }
        public virtual string ProviderKey { get; protected internal set; }

        protected PermissionGrant() { }

        /// <summary>
        /// No argument is checked here, unlike ABP, whose constructor rejects a null name, provider
        /// name or provider key.
        /// </summary>
        public PermissionGrant(Guid id, string name, string providerName, string providerKey, Guid? tenantId = null) : base(id)
        {
            Name = name;
            ProviderName = providerName;
            ProviderKey = providerKey;
            TenantId = tenantId;
        }
    }

    public interface IPermissionGrantRepository : IRepository<PermissionGrant, Guid>
    {
    }

    public class EfCorePermissionGrantRepository : EfCoreRepository<DbContext, PermissionGrant, Guid>, IPermissionGrantRepository
    {
        public EfCorePermissionGrantRepository(IServiceProvider serviceProvider) : base(serviceProvider) { }
    }
}
