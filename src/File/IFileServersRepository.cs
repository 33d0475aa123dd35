/*
 * Repository over FileServers records keyed by Guid.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.File;

public interface IFileServersRepository : IRepository<FileServers, Guid> { }
