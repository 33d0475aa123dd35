/*
 * Gives authenticated users an upload token for the default storage server of an application
 * client's tenant. The method checks that the client exists and that it either has no tenant or
 * belongs to the caller's tenant. It then picks that tenant's default server and signs a token for
 * a dated key built from the requested file name. Only the "qiniuyun" server code produces a
 * token. Other codes return an empty response.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Modularity;
using QuaviNia.XTime.Common;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.File.App.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application;
using Qiniu.Util;
using Volo.Abp.Data;


namespace QuaviNia.XTime.Site.File;

/// <summary>
/// Only authenticated users can call these methods.
/// </summary>
[Authorize]
public class FileServersAppService : SiteAppService, IFileServersAppService
{
    private readonly IFileServersRepository _fileServersRepository;
    private readonly IApplicationClientsRepository _applicationClientsRepository;
    private IDataFilter _dataFilter;

    public FileServersAppService(IFileServersRepository fileServersRepository, IApplicationClientsRepository applicationClientsRepository, IDataFilter dataFilter)
    {
        _fileServersRepository = fileServersRepository;
        _applicationClientsRepository = applicationClientsRepository;
        _dataFilter = dataFilter;
    }

    /// <summary>
    /// 获取上传token
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<FileServersUploadTokenResponseDto> GetUploadTokenAsync(FileServersUploadTokenRequestDto input)
    {
        var response = new FileServersUploadTokenResponseDto();
        // An empty client id gets the not-exists error before any query runs.
        if (input.ApplicationClientId==Guid.Empty)
        {
            throw new DataNotExistsErrorException(nameof(input.ApplicationClientId));
        }
        //如果是取租户的密钥对象存储,需要判断租户是否存在,是否是当前登录租户的
        var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Id == input.ApplicationClientId).ConfigureAwait(false);
        if (applicationClient == null)
        {
            throw new DataNotExistsErrorException(nameof(applicationClient));
        }
        // A client with no tenant can be used by any signed-in user. A client of tenant T can be
        // used only by users of tenant T, and all other users get a permission error.
        if (applicationClient.TenantId.HasValue && applicationClient.TenantId != CurrentUser.TenantId)
        {
            throw new PermissionExceededErrorException(nameof(applicationClient));
        }
        // The server must belong to the client's tenant, not the caller's, and must be marked
        // default.
        FileServers fileServers = await _fileServersRepository.FirstOrDefaultAsync(x => x.TenantId == applicationClient.TenantId&&x.IsDefault==true).ConfigureAwait(false);
        if (fileServers == null)
        {
            throw new DataNotExistsErrorException(nameof(fileServers));
        }

        switch (fileServers.Code.ToLower())
        {
            case "qiniuyun":
                // These keys get no tenant prefix, unlike the admin token methods, so a file name
                // "a.png" becomes "uploads/…/a.png".
                string relativePath = $"uploads/{DateTime.Now.Year}/{DateTime.Now.Month}/{DateTime.Now.Day}/";
                string relativeFileName = relativePath + input.FileName;
                Mac mac = new Mac(fileServers.AccessKey, fileServers.SecretKey);
                Qiniu.Storage.PutPolicy putPolicy = new Qiniu.Storage.PutPolicy();
                // The scope limits the token to this single key in the server's bucket.
                putPolicy.Scope = fileServers.Bucket + ":" + relativeFileName;
                var token = Auth.CreateUploadToken(mac, putPolicy.ToJsonString());
                response = new FileServersUploadTokenResponseDto()
                {
                    Key = relativeFileName,
                    Token = token,
                    LinkAddress = fileServers.LinkAddress
                };
                break;


        }
        // When the code matches no branch, the response is still the empty one created at the top.
        return response;
    }
}
