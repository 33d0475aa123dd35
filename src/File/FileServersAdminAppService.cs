/*
 * Manages file-server records and uses the default server to give out storage upload tokens, pull
 * remote files into a bucket, or upload byte arrays through the Qiniu SDK. The token methods get
 * their server from GetCurrentUsingAsync. The download and byte-upload methods query the
 * repository themselves and need a server marked default. Keys are built from an optional
 * "tenant/" prefix, a date folder, and a name from the caller or a generated one. Only the
 * "qiniuyun" server code does anything. Any other code gives back an empty response or null.
 */
using AutoMapper.Internal.Mappers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Modularity;
using QuaviNia.XTime.Site.File.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application;
using Qiniu.Util;
using Volo.Abp.Data;
using QuaviNia.XTime.Site.File.Manager;

namespace QuaviNia.XTime.Site.File;

public class FileServersAdminAppService : SiteAppService, IFileServersAdminAppService
{
    private readonly IFileServersRepository _fileServersRepository;
    private readonly IApplicationClientsRepository _applicationClientsRepository;
    private IDataFilter _dataFilter;
    private readonly FileServersManager _fileServersManager;

    public FileServersAdminAppService(IFileServersRepository fileServersRepository, IApplicationClientsRepository applicationClientsRepository, IDataFilter dataFilter,
        FileServersManager fileServersManager)
    {
        _applicationClientsRepository = applicationClientsRepository;
        _dataFilter = dataFilter;
        _fileServersRepository = fileServersRepository;
        _fileServersManager = fileServersManager;
    }

    /// <summary>
    /// 根据ID获取
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns></returns>
    public virtual async Task<FileServersDto> GetAsync(Guid id)
    {
        FileServersDto response = new FileServersDto();
        FileServers fileServer = await _fileServersRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);
        response = ObjectMapper.Map<FileServers, FileServersDto>(fileServer);
        return response;
    }

    /// <summary>
    /// Builds a storage key from the tenant prefix, a date folder and the caller's file name, then
    /// signs a token that allows an upload to that key only.
    /// </summary>
    public virtual async Task<FileServersUploadTokenResponseDto> GetUploadTokenAsync(FileServersUploadTokenRequestDto input)
    {
        var response = new FileServersUploadTokenResponseDto();
        // GetCurrentUsingAsync already throws when no server record exists at all.
        FileServersDto fileServers = await GetCurrentUsingAsync().ConfigureAwait(false);
        if (fileServers == null)
        {
            throw new DataNotExistsErrorException(nameof(fileServers));
        }

        string tenantName = string.Empty;
        //租户就单独新建一个租户目录
        if (CurrentTenant.IsAvailable)
        {
            tenantName = CurrentTenant.Name + "/";
        }
        // Month and day are not zero-padded, so a day in March gives a folder such as ".../3/7/"
        // and not ".../03/07/".
        string relativePath = $"uploads/{DateTime.Now.Year}/{DateTime.Now.Month}/{DateTime.Now.Day}/";
        string relativeFileName = relativePath + input.FileName;
        // For example, "Shop1/" plus "uploads/…/3/7/" plus "a.png" gives the full key
        // "Shop1/uploads/…/3/7/a.png".
        var filePath = tenantName+relativeFileName;
        // The code is lowercased before the match, so "QiniuYun" also selects this branch. Any
        // other code returns the empty response created at the top of the method.
        switch (fileServers.Code.ToLower())
        {
            case "qiniuyun":
                Mac mac = new Mac(fileServers.AccessKey, fileServers.SecretKey);
                Qiniu.Storage.PutPolicy putPolicy = new Qiniu.Storage.PutPolicy();
                // A scope of "bucket:key" ties the token to that exact key, so the client must
                // upload using the returned Key.
                putPolicy.Scope = fileServers.Bucket + ":" + filePath;
                // The upload policy is signed with the server record's access and secret keys.
                var token = Auth.CreateUploadToken(mac, putPolicy.ToJsonString());
                response = new FileServersUploadTokenResponseDto()
                {
                    Key = filePath,
                    Token = token,
                    LinkAddress = fileServers.LinkAddress
                };
                break;


        }
        return response;
    }


    /// <summary>
    /// 获取上传token
    /// 指定的地址上传
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<FileServersUploadTokenResponseDto> GetUploadSpecifyPathTokenAsync(FileServersUploadSpecifyPathTokenRequestDto input)
    {
        var response = new FileServersUploadTokenResponseDto();
        FileServersDto fileServers = await GetCurrentUsingAsync().ConfigureAwait(false);
        if (fileServers == null)
        {
            throw new DataNotExistsErrorException(nameof(fileServers));
        }

        string tenantName = string.Empty;
        //租户就单独新建一个租户目录
        if (CurrentTenant.IsAvailable)
        {
            tenantName = CurrentTenant.Name + "/";
        }
        // The caller's path is used as given after the tenant prefix, with no date folder and no
        // generated name.
        var filePath = tenantName + input.FilePath;
        switch (fileServers.Code.ToLower())
        {
            case "qiniuyun":
                Mac mac = new Mac(fileServers.AccessKey, fileServers.SecretKey);
                Qiniu.Storage.PutPolicy putPolicy = new Qiniu.Storage.PutPolicy();
                putPolicy.Scope = fileServers.Bucket + ":" + filePath;
                var token = Auth.CreateUploadToken(mac, putPolicy.ToJsonString());
                response = new FileServersUploadTokenResponseDto()
                {
                    Key = filePath,
                    Token = token,
                    LinkAddress = fileServers.LinkAddress
                };
                break;


        }
        return response;
    }





    /// <summary>
    /// 新增
    /// </summary>
    /// <param name="input">输入</param>
    /// <returns></returns>
    public virtual async Task<FileServersCreateResponseDto> InsertAsync(FileServersCreateDto input)
    {
        var response = new FileServersCreateResponseDto();
        // The manager builds the entity from the input fields, and the repository stores it. The
        // stored entity is then mapped to the response.
        var tenantFileServer = await _fileServersManager.CreateAsync(input.Title, input.Code, input.ICO, input.LinkAddress, input.AccessKey, input.SecretKey, input.Bucket, input.Sort,
            input.IsDefault).ConfigureAwait(false);
        tenantFileServer = await _fileServersRepository.InsertAsync(tenantFileServer).ConfigureAwait(false);
        response = ObjectMapper.Map<FileServers, FileServersCreateResponseDto>(tenantFileServer);
        return response;
    }

    /// <summary>
    /// 修改
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="input">输入</param>
    /// <returns></returns>
    public virtual async Task<FileServersUpdateResponseDto> UpdateAsync(Guid id, FileServersUpdateDto input)
    {
        var response = new FileServersUpdateResponseDto();
        // The manager applies the new values to the record with this id, and the repository then
        // saves the returned entity.
        var fileServer = await _fileServersManager.UpdateAsync(id, input.Title, input.Code, input.ICO, input.LinkAddress, input.AccessKey, input.SecretKey, input.Bucket, input.Sort, input.IsDefault).ConfigureAwait(false);
        fileServer = await _fileServersRepository.UpdateAsync(fileServer).ConfigureAwait(false);
        response = ObjectMapper.Map<FileServers, FileServersUpdateResponseDto>(fileServer);
        return response;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns></returns>
    public virtual async Task DeleteAsync(Guid id)
    {
        await _fileServersRepository.DeleteAsync(id).ConfigureAwait(false);
    }

    /// <summary>
    /// 分页查询
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<PagedResultDto<FileServersPageDto>> GetPageAsync(FileServersPageRequestDto input)


    {
        var response = new PagedResultDto<FileServersPageDto>();
        // The page request becomes a skip/take pair: page size is the take, and GetSkipCount gives
        // how many rows to skip.
        var requestDto = new PagedAndSortedResultRequestDto
        {
            MaxResultCount = input.PageSize,
            SkipCount = input.GetSkipCount()
        };

        var fileServersQueryable = await _fileServersRepository.GetQueryableAsync().ConfigureAwait(false);
        // The title filter applies only when a keyword is given. Results are ordered by Sort,
        // highest first.
        var query = fileServersQueryable
            // 查询条件
            .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Title.Contains(input.Keyword)).OrderByDescending(x => x.Sort);
        // The count runs before paging, so it is the total number of matching rows and not the
        // size of this page.
        long count = query.Count();
        var list = query.PageBy(requestDto).ToList();
        var dtos = ObjectMapper.Map<List<FileServers>, List<FileServersPageDto>>(list);
        response = new PagedResultDto<FileServersPageDto>(count, dtos);
        return response;
    }

    /// <summary>
    /// Picks the server marked default. If none is marked, it falls back to the first record. It
    /// throws only when no record exists.
    /// </summary>
    public virtual async Task<FileServersDto> GetCurrentUsingAsync()
    {
        var fileServers =await _fileServersRepository.FirstOrDefaultAsync(x => x.IsDefault == true).ConfigureAwait(false);
        if (fileServers == null)
        {
            fileServers=await _fileServersRepository.FirstOrDefaultAsync().ConfigureAwait(false);
        }
        if (fileServers == null)
        {
            throw new DataNotExistsErrorException(nameof(fileServers));
        }
        return ObjectMapper.Map<FileServers, FileServersDto>(fileServers);
    }

    /// <summary>
    /// 下载远程文件
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<UploadFileResponse> DownloadRemoteFile(DownloadRemoteFileRequest input)
    {
        // An empty client id is rejected before any lookup.
        if (input.ApplicationClientId == Guid.Empty)
        {
            throw new ParameterValueErrorException(nameof(input.ApplicationClientId));
        }
        
        var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Id == input.ApplicationClientId).ConfigureAwait(false);
        if (applicationClient == null)
        {
            throw new DataNotExistsErrorException(nameof(applicationClient));
        }
       
        // The server must belong to the client's tenant and be marked default. Unlike
        // GetCurrentUsingAsync, there is no fallback to a non-default record.
        var fileServer = await _fileServersRepository.FirstOrDefaultAsync(x => x.TenantId == applicationClient.TenantId&&x.IsDefault==true).ConfigureAwait(false);
        if (fileServer == null)
        {
            throw new DataNotExistsErrorException(nameof(fileServer));
        }
      
        switch (fileServer.Code.ToLower())
        {
            case "qiniuyun":
                var relativeFileName = string.Empty;
                // The extension comes from the URL path alone, so ".../b.jpg?x=1" gives ".jpg".
                var extension = System.IO.Path.GetExtension(new Uri(input.RemoteFileUrl).LocalPath);
                // With no name given, the key is the date folder plus a 32-character hex Guid plus
                // the extension. With a name given, the key is that name plus the extension.
                // Neither key gets a tenant prefix.
                if (string.IsNullOrEmpty(input.FileName))
                {
                    string relativePath = $"uploads/{DateTime.Now.Year}/{DateTime.Now.Month}/{DateTime.Now.Day}/";
                    relativeFileName = relativePath + Guid.NewGuid().ToString("N") + extension;
                }
                else
                {
                    relativeFileName = input.FileName + extension;
                }
                Qiniu.Storage.Config config = new Qiniu.Storage.Config();
                // The storage zone is fixed here and is not read from the server record.
                config.Zone = Qiniu.Storage.Zone.ZONE_CN_East;
                Mac mac = new Mac(fileServer.AccessKey, fileServer.SecretKey);
                Qiniu.Storage.BucketManager bucketManager = new Qiniu.Storage.BucketManager(mac, config);
                // Fetch asks the storage service to pull the remote URL straight into the bucket
                // under the given key. The file's bytes do not pass through this service.
                Qiniu.Storage.FetchResult ret = bucketManager.Fetch(input.RemoteFileUrl, fileServer.Bucket, relativeFileName);
                // A failed fetch gives null, not an exception, so callers must check for null.
                if (ret.Code != 200)
                {
                    return null;
                }
                else
                {
                    return new UploadFileResponse
                    {
                        FileName = relativeFileName,
                        FileServerUrl = fileServer.LinkAddress,
                    };
                }
        }
        // Reached only for server codes that have no branch.
        return null;
    }

    /// <summary>
    /// 下载远程文件
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<UploadFileResponse> DownloadRemoteFile(DownloadRemoteFileTenantRequestDto input)
    {
        // Uses the first record marked default that the repository query returns. It does not
        // check tenant ids the way the other overload does.
        var fileServer = await _fileServersRepository.FirstOrDefaultAsync(x => x.IsDefault == true).ConfigureAwait(false);
        if (fileServer == null)
        {
            throw new DataNotExistsErrorException(nameof(fileServer));
        }

        switch (fileServer.Code.ToLower())
        {
            case "qiniuyun":
                var relativeFileName = string.Empty;
                // Builds the key the same way as the other overload: a generated date-folder name,
                // or the caller's name, plus the URL's extension.
                var extension = System.IO.Path.GetExtension(new Uri(input.RemoteFileUrl).LocalPath);
                if (string.IsNullOrEmpty(input.FileName))
                {
                    string relativePath = $"uploads/{DateTime.Now.Year}/{DateTime.Now.Month}/{DateTime.Now.Day}/";
                    relativeFileName = relativePath + Guid.NewGuid().ToString("N") + extension;
                }
                else
                {
                    relativeFileName = input.FileName + extension;
                }
                Qiniu.Storage.Config config = new Qiniu.Storage.Config();
                config.Zone = Qiniu.Storage.Zone.ZONE_CN_East;
                Mac mac = new Mac(fileServer.AccessKey, fileServer.SecretKey);
                Qiniu.Storage.BucketManager bucketManager = new Qiniu.Storage.BucketManager(mac, config);
                Qiniu.Storage.FetchResult ret = bucketManager.Fetch(input.RemoteFileUrl, fileServer.Bucket, relativeFileName);
                if (ret.Code != 200)
                {
                    return null;
                }
                else
                {
                    return new UploadFileResponse
                    {
                        FileName = relativeFileName,
                        FileServerUrl = fileServer.LinkAddress,
                    };
                }
        }
        return null;
    }

    /// <summary>
    /// Uploads the given bytes from this service to the current tenant's default server under the
    /// tenant prefix plus the caller's path.
    /// </summary>
    public virtual async Task<UploadFileResponse> UploadFileByte(UploadFileByteRequest input)
    {
        // The tenant is matched on CurrentTenant.Id, and the record must be marked default.
        var fileServer = await _fileServersRepository.FirstOrDefaultAsync(x => x.TenantId == CurrentTenant.Id && x.IsDefault == true).ConfigureAwait(false);
        if (fileServer == null)
        {
            throw new DataNotExistsErrorException(nameof(fileServer));
        }
        string tenantName = string.Empty;
        //租户就单独新建一个租户目录
        if (CurrentTenant.IsAvailable)
        {
            tenantName = CurrentTenant.Name + "/";
        }

        switch (fileServer.Code.ToLower())
        {
            case "qiniuyun":
                var filePath = tenantName + input.FilePath;
                Mac mac = new Mac(fileServer.AccessKey, fileServer.SecretKey);
                Qiniu.Storage.PutPolicy putPolicy = new Qiniu.Storage.PutPolicy();
                putPolicy.Scope = fileServer.Bucket + ":" + filePath;
                // The token is signed for this one key and used right away by the uploader below.
                var token = Auth.CreateUploadToken(mac, putPolicy.ToJsonString());
                Qiniu.Storage.Config config = new Qiniu.Storage.Config();
                config.Zone = Qiniu.Storage.Zone.ZONE_CN_East;
                Qiniu.Storage.FormUploader fu = new Qiniu.Storage.FormUploader(config);
                // The uploader retries up to 3 times before it reports a result.
                Qiniu.Http.HttpResult result = fu.UploadData(input.Data, filePath, token, new Qiniu.Storage.PutExtra() { MaxRetryTimes = 3 });
                if (result.Code != 200)
                {
                    return null;
                }
                // The returned FileName includes the tenant prefix, so it is the full stored key.
                return new UploadFileResponse
                {
                    FileName = filePath,
                    FileServerUrl = fileServer.LinkAddress
                };
        }
        return null;
    }
}
