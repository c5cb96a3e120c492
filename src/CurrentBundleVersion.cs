/// <summary>
/// Holds the bundle version string as a static read-only value.
/// </summary>
public static class CurrentBundleVersion {
	public static readonly string version = "1.3.1";
}
