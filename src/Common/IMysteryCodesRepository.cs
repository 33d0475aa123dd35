/*
 * Generic Guid-keyed repository contract for mystery codes, adding no methods.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Common;

public interface IMysteryCodesRepository : IRepository<MysteryCodes, Guid> { }
