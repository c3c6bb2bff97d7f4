// Stand-in for the game's server: filled in by the issue on the start.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
