/*
 * App-facing upload-token call, served as both FileServers and FileServersApp.
 */
using QuaviNia.XTime.Site.File.App.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.File;

public interface IFileServersAppService : IApplicationService
{
    Task<FileServersUploadTokenResponseDto> GetUploadTokenAsync(FileServersUploadTokenRequestDto input);
}
