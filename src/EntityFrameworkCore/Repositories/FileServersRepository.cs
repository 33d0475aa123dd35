/*
 * EF Core repository for FileServers on SiteDbContext, Guid-keyed, adding nothing beyond inherited
 * base operations.
 */
using System;
using QuaviNia.XTime.Site.File;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class FileServersRepository : EfCoreRepository<SiteDbContext, FileServers, Guid>, IFileServersRepository
    {
        public FileServersRepository(IServiceProvider sp) : base(sp) { }
    }
}
