/// <summary>
/// Integer codes for the three challenge tiers, bronze 0 to gold 2.
/// </summary>
public static class Challenge
{
	public const int BRONZE = 0;
	public const int SILVER = 1;
	public const int GOLDEN = 2;
}
