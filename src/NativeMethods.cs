/// <summary>
/// The native bundle-id lookup. Its only caller, TitleController.SetPlatform, discards the result,
/// and no native library is present, so it returns an empty string.
/// </summary>
public static class NativeMethods
{
	public static string GetBundleId() { return string.Empty; }
}
