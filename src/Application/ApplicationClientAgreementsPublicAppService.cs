/*
 * Gives public read access to application client agreements, found either by id or by client id
 * plus code. Both lookups map the found entity to ApplicationClientAgreementsDto and raise
 * DataNotExistsErrorException when nothing is found.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Application.Public;
using QuaviNia.XTime.Site.Application.Public.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    /// 应用协议
    /// </summary>
    public class ApplicationClientAgreementsPublicAppService : SiteAppService, IApplicationClientAgreementsPublicAppService
    {
        private readonly IApplicationClientAgreementsRepository _applicationClientAgreementsRepository;
        public ApplicationClientAgreementsPublicAppService(IApplicationClientAgreementsRepository applicationClientAgreementsRepository)
        {
            _applicationClientAgreementsRepository = applicationClientAgreementsRepository;
        }
        /// <summary>
        /// 通过ID协议
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<ApplicationClientAgreementsDto> GetAsync(Guid id)
        {
            ApplicationClientAgreementsDto response = new ApplicationClientAgreementsDto();
            // A null result throws with the parameter name "id".
            var model = (await _applicationClientAgreementsRepository.GetAsync(id)) ?? throw new DataNotExistsErrorException(nameof(id));
            response = ObjectMapper.Map<ApplicationClientAgreements, ApplicationClientAgreementsDto>(model);
            return response;
        }
        /// <summary>
        /// 通过Code协议
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<ApplicationClientAgreementsDto> GetAsync(ApplicationClientAgreementsGetRequestDto input)
        {
            ApplicationClientAgreementsDto response = new ApplicationClientAgreementsDto();

            // Both codes are lowered before comparing, so "Terms" and "terms" match, and the match
            // must also belong to the given client. If several match, the first is returned; if
            // none match, the exception carries the name "Code".
            var model = (await _applicationClientAgreementsRepository.FirstOrDefaultAsync(x => x.ApplicationClientId == input.ApplicationClientId && x.Code.ToLower() == input.Code.ToLower())) ?? throw new DataNotExistsErrorException(nameof(input.Code));

            response = ObjectMapper.Map<ApplicationClientAgreements, ApplicationClientAgreementsDto>(model);
            return response;
        }
    }
}
