/*
 * App-side mystery code shape and the scene code sent for write-off.
 */
namespace QuaviNia.XTime.Site.Common.App.Dtos;

public class MysteryCodesDto : Admin.Dtos.MysteryCodesDto { }

public class WriteOffSceneCodeRequestDto
{
    public string SceneCode { get; set; }
}
