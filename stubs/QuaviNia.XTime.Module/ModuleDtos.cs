// Stand-in for the Module service's contracts (QuaviNia.XTime.Module): the module DTOs and the module config read from them.
namespace QuaviNia.XTime.Module.Module.Admin.Dtos
{
    public class ModulesCanUseDto
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// JSON of a ModuleConfig
        /// </summary>
        public string Config { get; set; }
    }
}

namespace QuaviNia.XTime.Module.Dtos
{
    public class ModuleConfig
    {
        public List<ModuleConfigClientNavigationsDto> ClientNavigations { get; set; }
    }

    public class ModuleConfigClientNavigationsDto
    {
        public bool IsHost { get; set; }
        public string ApplicationClientCode { get; set; }
        public List<ModuleConfigNavigationsDto> Navigations { get; set; }
    }

    public class ModuleConfigNavigationsDto
    {
        public string Title { get; set; }
        public string ICO { get; set; }
        public string Url { get; set; }
        public string Parameter { get; set; }
        public string Permission { get; set; }
        public string PageFilePath { get; set; }
        public int PageType { get; set; }
        public bool IsShow { get; set; }
        public bool IsRecommend { get; set; }
        public bool CacheAble { get; set; }
        public string Highlight { get; set; }
        public string Redirect { get; set; }
        public string Meta { get; set; }
        public string MetaUrl { get; set; }
        public int Sort { get; set; }
        public List<ModuleConfigNavigationsDto> ChildNavigations { get; set; }
    }
}
