// Stand-in for Volo.Abp.Ddd.Application: the application service base; its properties are set when the service is made.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.ObjectMapping;
using Volo.Abp.Uow;
using Volo.Abp.Users;

namespace Volo.Abp.Application.Services
{
    public interface IApplicationService : IRemoteService
    {
    }

    /// <summary>
    /// Unlike ABP's ApplicationService, which also offers members such as Logger, Clock and
    /// GuidGenerator, this stub has only the lazy provider and the four properties below.
    /// </summary>
    public abstract class ApplicationService : IApplicationService, ITransientDependency
    {
        public IAbpLazyServiceProvider LazyServiceProvider { get; set; }

        protected IObjectMapper ObjectMapper => LazyServiceProvider.LazyGetRequiredService<IObjectMapper>();
        protected ICurrentUser CurrentUser => LazyServiceProvider.LazyGetRequiredService<ICurrentUser>();
        protected ICurrentTenant CurrentTenant => LazyServiceProvider.LazyGetRequiredService<ICurrentTenant>();
        protected IUnitOfWork CurrentUnitOfWork => LazyServiceProvider.LazyGetRequiredService<IUnitOfWorkManager>().Current;
    }
}

namespace Volo.Abp.Application
{
    using Volo.Abp.Application.Services;

    [DependsOn(typeof(AbpCachingModule), typeof(AutoMapper.AbpAutoMapperModule))]
    public class AbpDddApplicationModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddHttpContextAccessor();
        }

        public override void PostConfigureServices(ServiceConfigurationContext context)
        {
            // MS DI does no property injection: each application service is made through a factory that sets LazyServiceProvider.
            foreach (var descriptor in context.Services.Where(d => d.ImplementationType != null && typeof(ApplicationService).IsAssignableFrom(d.ImplementationType)).ToList())
            {
                var implementationType = descriptor.ImplementationType;
                context.Services.Replace(ServiceDescriptor.Describe(descriptor.ServiceType, provider =>
                {
                    var service = (ApplicationService)ActivatorUtilities.CreateInstance(provider, implementationType);
                    service.LazyServiceProvider = provider.GetRequiredService<IAbpLazyServiceProvider>();
                    return service;
                }, descriptor.Lifetime));
            }
        }
    }
}
