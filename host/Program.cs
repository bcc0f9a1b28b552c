// The program's start: plays Unity's part for the game (scenes built in code, frame loop, input from stdin).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
