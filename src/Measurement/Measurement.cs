using System;

// What the analytics record: the parameters of a hit and the custom metrics.
namespace Measurement
{
	public enum Parameter
	{
		Category,
		Action,
		Label,
		Value
	}

	public enum CustomMetric
	{
		GoldSpent,
		GemsSpent,
		RecipeSpent,
		GemBalance,
		GoldBalance,
		GamesPlayed,
		PlusMinus
	}

	/// <summary>
	/// Names the custom metric a currency's spending counts toward.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class MeasurementOfAttribute : Attribute
	{
		public readonly CustomMetric Metric;

		public MeasurementOfAttribute(CustomMetric metric)
		{
			Metric = metric;
		}

		public static CustomMetric Of(Enum value)
		{
			MeasurementOfAttribute attribute = (MeasurementOfAttribute)GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(MeasurementOfAttribute));
			return attribute.Metric;
		}
	}
}
