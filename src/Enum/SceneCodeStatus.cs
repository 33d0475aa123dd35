/*
 * States of a scene code scan, from already used to awaiting scan.
 */
namespace QuaviNia.XTime.Site.Enum;

public enum SceneCodeStatus
{
    CodeHasBeenUse,
    Success,
    ScanFail,
    WaitingForScan
}
