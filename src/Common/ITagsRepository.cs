/*
 * Generic Guid-keyed repository contract for tags, adding no methods.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Common;

public interface ITagsRepository : IRepository<Tags, Guid> { }
