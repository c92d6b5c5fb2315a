using ALROREN;
using Xunit;

// The platform a device is taken for, which picks its settings.
public class PlatformTests
{
	/// <summary>
	/// The platform names ALROREN.Platform switches on stand for the settings table's platforms, so
	/// a known device gets its own resolution target rather than Unknown.
	/// </summary>
	[Fact]
	public void PlatformTargetFollowsRuntimePlatform()
	{
		PlatformSettingsManager.SetCurrentRuntimePlatform(PlatformSettingsManager.RuntimePlatformEnum._iPad3Gen);
		Assert.Equal(Platform.Target.iPad3Gen, Platform.Get());

		PlatformSettingsManager.SetCurrentRuntimePlatform(PlatformSettingsManager.RuntimePlatformEnum._AndroidPhoneHigh);
		Assert.Equal(Platform.Target.AndroidPhoneHighEnd, Platform.Get());

		PlatformSettingsManager.SetCurrentRuntimePlatform(PlatformSettingsManager.RuntimePlatformEnum._Unrecognized);
	}
}
