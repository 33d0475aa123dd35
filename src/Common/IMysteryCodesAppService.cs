/*
 * Signed-in user operations: fetch the user's own mystery code, and write off a scene code, which
 * returns a SceneCodeStatus.
 */
using QuaviNia.XTime.Site.Common.App.Dtos;
using QuaviNia.XTime.Site.Enum;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IMysteryCodesAppService : IApplicationService
{
    Task<MysteryCodesDto> GetCurrentUserCodeAsync();
    Task<SceneCodeStatus> WriteOffSceneCodeAsync(WriteOffSceneCodeRequestDto input);
}
