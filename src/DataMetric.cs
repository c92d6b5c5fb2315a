using System.Collections.Generic;
using Measurement;

/// <summary>
/// One analytics hit, as the parameters MetricsManager.Log records.
/// </summary>
public abstract class DataMetric : IGoogleMetricProvider
{
	public enum UIEventType
	{
		ScreenLoad
	}

	public enum MetricType
	{
		GameMatch,
		Purchase,
		InGame
	}

	protected Dictionary<Parameter, object> m_entries = new Dictionary<Parameter, object>();

	protected DataMetric(object category, string action, object label, int value)
	{
		m_entries[Parameter.Category] = category;
		m_entries[Parameter.Action] = action;
		m_entries[Parameter.Label] = label;
		m_entries[Parameter.Value] = value;
	}

	public IEnumerable<KeyValuePair<Parameter, object>> GetEntries()
	{
		return m_entries;
	}
}

/// <summary>
/// A screen shown.
/// </summary>
public class DataMetricNavigation : DataMetric
{
	public DataMetricNavigation(UIEventType eventType, string screenName) : base(eventType, screenName, string.Empty, 1)
	{
	}
}

public class DataMetricGeneric : DataMetric
{
	public DataMetricGeneric(MetricType type, string action, string label, int value) : base(type, action, label, value)
	{
	}
}

/// <summary>
/// A product bought, labelled with the custom metric its currency counts toward; LineItemMetrics
/// has one hit per item the product gives.
/// </summary>
public class DataMetricPurchase : DataMetric
{
	private List<DataMetricPurchase> m_lineItems = new List<DataMetricPurchase>();

	public DataMetricPurchase(BackendProduct product, int quantity, VirtualCurrency costType)
		: base(MetricType.Purchase, product.Name, MeasurementOfAttribute.Of(costType), quantity)
	{
		if (product.Items != null)
		{
			foreach (BackendItem item in product.Items)
			{
				m_lineItems.Add(new DataMetricPurchase(item, quantity, costType));
			}
		}
	}

	private DataMetricPurchase(BackendItem item, int quantity, VirtualCurrency costType)
		: base(MetricType.Purchase, item.ItemId.ToString(), MeasurementOfAttribute.Of(costType), item.Count * quantity)
	{
	}

	public IEnumerable<DataMetricPurchase> LineItemMetrics
	{
		get { return m_lineItems; }
	}
}
