/*
 * Public mystery code operations: create a normal code, get a scene code string, check a scene
 * code's status, and fetch a code by its Code.
 */
using QuaviNia.XTime.Site.Common.Public.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IMysteryCodesPublicAppService : IApplicationService
{
    Task<MysteryCodesCreateResponseDto> InsertNormalAsync(MysteryCodesCreateDto input);
    Task<string> GetSceneCodeAsync();
    Task<CheckSceneCodeResponseDto> CheckSceneCodeAsync(string code);
    Task<MysteryCodesDto> GetAsync(string code);
}
