/*
 * Public lookup of one application client by id. A null repository result raises
 * DataNotExistsErrorException naming "id"; otherwise the entity is mapped to the public
 * ApplicationClientsDto.
 */
using System;
using System.Threading.Tasks;
using QuaviNia.XTime.Site.Application.Public.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application;

public partial class ApplicationClientsPublicAppService
{
    public virtual async Task<ApplicationClientsDto> GetAsync(Guid id)
    {
        var model = await _applicationClientsRepository.GetAsync(id);

        if (model == null)
        {
            throw new DataNotExistsErrorException(nameof(id));
        }

        return ObjectMapper.Map<ApplicationClients, ApplicationClientsDto>(model);
    }
}
