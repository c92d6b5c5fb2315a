using System.Collections.Generic;
using Xunit;

// Rules the game rides on in the vendor stand-ins: JSON data read through JsonFx, billing that answers unpaid.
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

	/// <summary>
	/// A purchase through the game's InAppPurchasing ends without payment and leaves no failed-purchase flag.
	/// </summary>
	[Fact]
	public void InAppPurchaseEndsUnpaid()
	{
		BackendPurchaseResponse result = null;
		var product = new BackendProduct { ProductId = new ProductId("gems_small"), InAppPurchase = true };

		new InAppPurchasing().Purchase(product, response => result = response);

		Assert.NotNull(result);
		Assert.NotEqual(PurchaseError.None, result.PurchaseError);
		Assert.False(InAppPurchaseFailureHelper.GetInAppPurchaseFailureState());
	}
}
