// Stand-in for the store licence check plugin and its licence server: there is no licence server
// here, so the only result a check can have is a refusal. Nothing here makes or accepts a key.
using System;

public static class LicenseCheckComponent
{
	public enum LicenseStatus
	{
		NotLicensed
	}

	/// <summary>
	/// Asks the licence server whether this copy is licensed: the answer is always NotLicensed.
	/// </summary>
	public static void CheckLicense(Action<LicenseStatus> onChecked)
	{
		onChecked(LicenseStatus.NotLicensed);
	}
}
