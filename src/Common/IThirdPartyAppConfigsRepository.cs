/*
 * Generic Guid-keyed repository contract for third-party app settings, adding no methods.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Common;

public interface IThirdPartyAppConfigsRepository : IRepository<ThirdPartyAppConfigs, Guid> { }
