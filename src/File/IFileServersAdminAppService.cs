/*
 * Admin contract for file servers. It covers create, read, update, delete and paging, upload
 * tokens for a file name or a given path, and the server currently in use. It can also fetch a
 * remote file or store raw bytes. Program serves it as /api/FileServersAdmin/{method}.
 */
using QuaviNia.XTime.Site.File.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.File;

public interface IFileServersAdminAppService : IApplicationService
{
    Task<FileServersDto> GetAsync(Guid id);
    Task<FileServersUploadTokenResponseDto> GetUploadTokenAsync(FileServersUploadTokenRequestDto input);
    Task<FileServersUploadTokenResponseDto> GetUploadSpecifyPathTokenAsync(FileServersUploadSpecifyPathTokenRequestDto input);
    Task<FileServersCreateResponseDto> InsertAsync(FileServersCreateDto input);
    Task<FileServersUpdateResponseDto> UpdateAsync(Guid id, FileServersUpdateDto input);
    Task DeleteAsync(Guid id);
    Task<PagedResultDto<FileServersPageDto>> GetPageAsync(FileServersPageRequestDto input);
    Task<FileServersDto> GetCurrentUsingAsync();
    /// <summary>
    /// Both overloads answer the same route, and Program's Score and Unsent pick one by which DTO
    /// members the body sends.
    /// </summary>
    Task<UploadFileResponse> DownloadRemoteFile(DownloadRemoteFileRequest input);
    Task<UploadFileResponse> DownloadRemoteFile(DownloadRemoteFileTenantRequestDto input);
    Task<UploadFileResponse> UploadFileByte(UploadFileByteRequest input);
}
