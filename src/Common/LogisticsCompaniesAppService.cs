/*
 * Site application service for logistics companies that only takes the company repository through
 * its constructor and exposes no operations of its own; listing and editing are handled by the
 * public and admin services.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using QuaviNia.XTime.Site.Enum.Common;
using AlibabaCloud.SDK.Dysmsapi20170525.Models;
using QuaviNia.XTime.Helper;
using Volo.Abp.Identity;
using Microsoft.Extensions.Caching;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using System.Net.NetworkInformation;
using System.Linq.Expressions;
using Volo.Abp.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using System.Security.Claims;
using Qiniu.Util;
using Volo.Abp.MultiTenancy;
using QuaviNia.XTime.Caching.Extension;
using QuaviNia.XTime.Site.Common.Dtos;
using QuaviNia.XTime.Site.Common.App.Dtos;
using Volo.Abp.Uow;

namespace QuaviNia.XTime.Site.Common
{
    public class LogisticsCompaniesAppService: SiteAppService, ILogisticsCompaniesAppService
    {
        /// <summary>
        /// Injected repository for the logistics company entity, the same one the admin and public
        /// services query.
        /// </summary>
        private readonly ILogisticsCompaniesRepository _repository;
        public LogisticsCompaniesAppService(
            ILogisticsCompaniesRepository repository
        )
        {
            _repository = repository;
        }
    }
}
