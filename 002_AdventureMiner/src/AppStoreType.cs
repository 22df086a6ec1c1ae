/// <summary>
/// Enumerates app store kinds; unspecified is 0, the default for an unset field.
/// </summary>
public enum AppStoreType
{
    unspecified,
    googleplay,
    amazon,
    other
}
