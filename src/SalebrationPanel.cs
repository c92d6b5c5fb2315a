/*
 * Builds the celebration from a backend purchase response: the purchase type picks which of two
 * headers shows, each granted item becomes one signed line, and the OK callback is registered. The
 * fanfare plays only when asked.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Celebrates a purchase by listing what it granted; OK pops the panel and tells the panel below.
/// </summary>
public class SalebrationPanel : Panel
{
	public enum PurchaseType
	{
		Generic,
		Chance
	}

	[SerializeField] private GameObject m_genericHeader = null;
	[SerializeField] private GameObject m_chanceHeader = null;
	[SerializeField] private UILabel m_itemsLabel = null;
	[SerializeField] private BootyButton m_okButton = null;
	[SerializeField] private AudioClip m_fanfareAudio = null;

	public void InitializeWithPurchaseResult(BackendPurchaseResponse result, PurchaseType purchaseType, bool playFanfare)
	{
		m_genericHeader.SetActive(purchaseType == PurchaseType.Generic);
		m_chanceHeader.SetActive(purchaseType == PurchaseType.Chance);

		StringBuilder items = new StringBuilder();
		if (result.ItemsGranted != null)
		{
			foreach (BackendItemDelta delta in result.ItemsGranted)
			{
				InventoryItemDefinition definition = GameSession.Products.FindItemDefinition(delta.ItemId);
				string name = (definition != null) ? LocalizationManager.Instance.GetString(definition.DisplayName) : delta.ItemId.ToString();
				// Items with no definition show their raw id instead of a localized name. The
				// two-section format signs both ways: a count of 3 gives "+3", -2 gives "-2", and
				// 0 falls to the first section as "+0".
				items.AppendLine(string.Format("{0:+0;-0} {1}", delta.Count, name));
			}
		}
		m_itemsLabel.text = items.ToString();

		m_okButton.RegisterCallback(OnOKPressed);
		if (playFanfare)
		{
			Util.PlaySound(m_fanfareAudio);
		}
	}

	private void OnOKPressed()
	{
		// Popping first puts the panel beneath on top before the broadcast goes out.
		AobPanelManager.Instance.PopFlow();
		AobPanelManager.Instance.BroadcastTop("PoppedBackAfterSuccessfulPurchase");
	}
}
