// Stand-in for the host (the first scene and the touch screen): filled in by the issue on the start.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
