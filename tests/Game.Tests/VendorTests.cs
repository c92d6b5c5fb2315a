using System.Collections.Generic;
using Xunit;

// Rules the game rides on in the vendor stand-ins: JSON data read through JsonFx.
public class VendorTests
{
	/// <summary>
	/// The bundled tips file is read through the game's own loader into its InterstitialDesc entries.
	/// </summary>
	[Fact]
	public void TipsDataFileLoadsIntoInterstitials()
	{
		UnityEngine.EngineHost.Reset();
		UnityEngine.EngineHost.Initialize(System.AppContext.BaseDirectory);
		List<OnlineDefines.InterstitialDesc> tips = OnlineDefines.GetTips(string.Empty);

		Assert.NotEmpty(tips);
		Assert.All(tips, tip => Assert.False(string.IsNullOrEmpty(tip.m_Title)));
		Assert.All(tips, tip => Assert.False(string.IsNullOrEmpty(tip.m_Message)));
	}
}
