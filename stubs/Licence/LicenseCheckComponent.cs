// Stand-in for the store licence check plugin and its licence server: there is no licence server
// here, so the only result a check can have is a refusal. Nothing here makes or accepts a key.
public static class LicenseCheckComponent
{
	public enum LicenseStatus
	{
		NotLicensed
	}
}
