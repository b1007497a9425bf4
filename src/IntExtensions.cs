public static class IntExtensions
{
	public static int Inc(this int value) => value + 1;

	public static int Inc(this int value, int amount) => value + amount;

	public static int Dec(this int value) => value - 1;
}
