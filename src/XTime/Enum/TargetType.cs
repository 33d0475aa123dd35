namespace QuaviNia.XTime.Enum
{
    public enum TargetType
    {
        Site
    }
}
