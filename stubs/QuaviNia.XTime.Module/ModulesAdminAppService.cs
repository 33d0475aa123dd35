// Stand-in for the Module service (QuaviNia.XTime.Module): serves the modules listed under `Modules` in configuration.
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using QuaviNia.XTime.Module.Dtos;
using QuaviNia.XTime.Module.Module.Admin.Dtos;
using Volo.Abp.DependencyInjection;

namespace QuaviNia.XTime.Module.Module
{
    public interface IModulesAdminAppService
    {
        Task<List<ModulesCanUseDto>> GetFeatureModulesListAsync();
        Task<ModulesCanUseDto> GetModulesByCode(string code);
    }

    public class ModulesAdminAppService : IModulesAdminAppService, ITransientDependency
    {
        private readonly IConfiguration _configuration;

        public ModulesAdminAppService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Each child of `Modules` holds Id, Code and Config (a ModuleConfig object, handed on as JSON).
        /// </summary>
        public Task<List<ModulesCanUseDto>> GetFeatureModulesListAsync()
        {
            return Task.FromResult(_configuration.GetSection("Modules").GetChildren().Select(x => new ModulesCanUseDto
            {
                Id = x.GetValue<Guid>("Id"),
                Code = x["Code"],
                Config = JsonConvert.SerializeObject(x.GetSection("Config").Get<ModuleConfig>())
            }).ToList());
        }

        public async Task<ModulesCanUseDto> GetModulesByCode(string code)
        {
            return (await GetFeatureModulesListAsync()).FirstOrDefault(x => x.Code == code);
        }
    }
}
