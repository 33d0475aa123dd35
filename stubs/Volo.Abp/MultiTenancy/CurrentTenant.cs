// Stand-in for Volo.Abp.MultiTenancy: the current tenant, read from the signed-in principal and changeable for the current async flow.
using Volo.Abp.DependencyInjection;
using Volo.Abp.Security.Claims;

namespace Volo.Abp.MultiTenancy
{
    public interface IMultiTenant
    {
        Guid? TenantId { get; }
    }

    public interface ICurrentTenant
    {
        bool IsAvailable { get; }
        Guid? Id { get; }
        string Name { get; }
        IDisposable Change(Guid? id, string name = null);
    }

    public class CurrentTenant : ICurrentTenant, ITransientDependency
    {
        private static readonly AsyncLocal<Tuple<Guid?, string>> Changed = new();
        private readonly ICurrentPrincipalAccessor _principalAccessor;

        public CurrentTenant(ICurrentPrincipalAccessor principalAccessor)
        {
            _principalAccessor = principalAccessor;
        }

        /// <summary>
        /// When no Change is active, the tenant comes from the principal's tenant claim, while ABP
        /// reads it from a tenant accessor that its resolution middleware fills.
        /// </summary>
        public virtual Guid? Id => Changed.Value != null ? Changed.Value.Item1 : FindTenantId();

        public virtual string Name => Changed.Value?.Item2;

        public virtual bool IsAvailable => Id.HasValue;

        public virtual IDisposable Change(Guid? id, string name = null)
        {
            var parent = Changed.Value;
            Changed.Value = Tuple.Create(id, name);
            return new DisposeAction(() => Changed.Value = parent);
        }

        private Guid? FindTenantId()
        {
            return Guid.TryParse(_principalAccessor.Principal?.FindFirst(AbpClaimTypes.TenantId)?.Value, out var id) ? id : null;
        }
    }
}
