/*
 * Version lookups for application clients. ApplicationClientVersionsAppService only keeps its
 * repository and offers no method. The public service's Select finds a client's record for a given
 * version string and attaches the released versions that are strictly newer, oldest first. When
 * the version is unknown, it falls back to a placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Application.Public.Dtos;

namespace QuaviNia.XTime.Site.Application
{
    public class ApplicationClientVersionsAppService : SiteAppService, IApplicationClientVersionsAppService
    {
        private readonly IApplicationClientVersionsRepository _repository;

        public ApplicationClientVersionsAppService(IApplicationClientVersionsRepository repository)
        {
            _repository = repository;
        }
    }

    /// <summary>
    /// 探索服务
    /// </summary>
    public class ApplicationClientVersionsPublicAppService : SiteAppService, IApplicationClientVersionsPublicAppService
    {
        private readonly IApplicationClientVersionsRepository _applicationClientVersionRepository;

        public ApplicationClientVersionsPublicAppService(IApplicationClientVersionsRepository applicationClientVersionRepository)
        {
            _applicationClientVersionRepository = applicationClientVersionRepository;
        }

        /// <summary>
        /// 获取版本详情
        /// </summary>
        public async Task<ApplicationClientVersionsDto> Select(ApplicationClientVersionsSelectRequestDto input)
        {
            // Matches on client id and exact version string together, so the same version string
            // under another client is not found.
            ApplicationClientVersions? version = await _applicationClientVersionRepository.FirstOrDefaultAsync(x => x.ApplicationClientId == input.ApplicationClientId && x.Version == input.Version).ConfigureAwait(false);

            if (version is null)
            {
                // An unknown version is answered, not rejected: the requested version comes back
                // with status Using, an empty synopsis and NewVersions left unset.
                return new ApplicationClientVersionsDto() { Version = input.Version, Status = Site.Enum.Application.ApplicationClients.ApplicationClientVersionStatus.Using, Synopsis = string.Empty };
            }

            var newVersions = await _applicationClientVersionRepository.GetListAsync(x => x.ApplicationClientId == version.ApplicationClientId && (x.Major > version.Major || (x.Major == version.Major && x.Minor > version.Minor) || (x.Major == version.Major && x.Minor == version.Minor && x.Build > version.Build) || (x.Major == version.Major && x.Minor == version.Minor && x.Build == version.Build && x.Revision > version.Revision)) && x.Status == Site.Enum.Application.ApplicationClients.ApplicationClientVersionStatus.Release).ConfigureAwait(false);
            var dto = base.ObjectMapper.Map<ApplicationClientVersions, ApplicationClientVersionsDto>(version);
            if (newVersions.Any())
            {
                // Sorted in memory in ascending order, so the nearest newer version comes first.
                newVersions = newVersions.OrderBy(x => x.Major).ThenBy(x => x.Minor).ThenBy(x => x.Build).ThenBy(x => x.Revision).ToList();
                var newVersionsDto = base.ObjectMapper.Map<List<ApplicationClientVersions>, List<ApplicationClientVersionsDtoNext>>(newVersions);
                dto.NewVersions = newVersionsDto;
            }

            return dto;
        }
    }
}
