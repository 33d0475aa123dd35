/*
 * Application service contract for applications with no declared operations.
 */
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationsAppService : IApplicationService { }
