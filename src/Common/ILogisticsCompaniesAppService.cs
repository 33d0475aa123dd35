/*
 * App-side logistics company service contract that declares no methods of its own.
 */
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface ILogisticsCompaniesAppService : IApplicationService { }
