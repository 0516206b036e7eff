/*
 * Pairs a numeric value with a unit label, printed like "2.5 [m]".
 */
namespace DorvoTor.Common.Units;

public struct NumberUnit
{
	public double Value { get; set; }
	public string Unit { get; set; }

	public NumberUnit(double value, string unit)
	{
		Value = value;
		Unit = unit;
	}

	public override readonly string ToString() => $"{Value} [{Unit}]";
}
