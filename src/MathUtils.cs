/// <summary>
/// Treats two floats as equal when they differ by at most epsilon, inclusive.
/// </summary>
public static class MathUtils
{
	public static bool Equals(float a, float b, float epsilon)
	{
		return System.Math.Abs(a - b) <= epsilon;
	}
}
