using UnityEngine;

/// <summary>
/// Shows a store element's gem and gold prices. A price of zero or less hides that currency; an
/// original price above the current one is shown beside it as the price before the sale.
/// </summary>
public class PurchaseMethodsContainer : MonoBehaviour
{
	[SerializeField] private GameObject m_gemMethod = null;
	[SerializeField] private UILabel m_gemCostLabel = null;
	[SerializeField] private UILabel m_originalGemCostLabel = null;
	[SerializeField] private GameObject m_goldMethod = null;
	[SerializeField] private UILabel m_goldCostLabel = null;
	[SerializeField] private UILabel m_originalGoldCostLabel = null;

	public void Initialize(int gemCost, int goldCost, int originalGemCost, int originalGoldCost)
	{
		SetupMethod(m_gemMethod, m_gemCostLabel, m_originalGemCostLabel, gemCost, originalGemCost);
		SetupMethod(m_goldMethod, m_goldCostLabel, m_originalGoldCostLabel, goldCost, originalGoldCost);
	}

	private static void SetupMethod(GameObject method, UILabel costLabel, UILabel originalCostLabel, int cost, int originalCost)
	{
		method.SetActive(cost > 0);
		costLabel.text = cost.ToString();
		originalCostLabel.gameObject.SetActive(originalCost > cost);
		originalCostLabel.text = originalCost.ToString();
	}
}
