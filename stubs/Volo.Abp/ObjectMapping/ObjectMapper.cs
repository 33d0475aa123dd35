// Stand-in for Volo.Abp.ObjectMapping and Volo.Abp.AutoMapper: an object mapper over AutoMapper, fed by the modules' profiles.
using System.Reflection;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.AutoMapper;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.ObjectMapping
{
    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);
        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }

    public class AutoMapperObjectMapper : IObjectMapper, ISingletonDependency
    {
        private readonly IMapper _mapper;

        public AutoMapperObjectMapper(IOptions<AbpAutoMapperOptions> options)
        {
            _mapper = new MapperConfiguration(cfg => cfg.AddMaps(options.Value.Assemblies)).CreateMapper();
        }

        public TDestination Map<TSource, TDestination>(TSource source) => _mapper.Map<TSource, TDestination>(source);

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) => _mapper.Map(source, destination);
    }
}

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperOptions
    {
        public List<Assembly> Assemblies { get; } = new();

        /// <summary>
        /// Unlike ABP's AddMaps, this takes no validate flag, and the mapper built from these
        /// assemblies is never checked for unmapped members.
        /// </summary>
        public void AddMaps<TModule>() => Assemblies.Add(typeof(TModule).Assembly);
    }

    public class AbpAutoMapperModule : AbpModule
    {
    }
}
