/*
 * Repository contract for regions, which use an int key rather than a Guid.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Common;

public interface IRegionsRepository : IRepository<Regions, int> { }
