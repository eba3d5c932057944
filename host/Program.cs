using System;

/// <summary>
/// dotnet run --project host -- [--data DIR] [--screen WxH]: starts the game and reads commands
/// from standard input, one a line; the end of input quits.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string data = "save";
		int width = 1280, height = 800;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data")
				data = args[i + 1];
			else if (args[i] == "--screen")
			{
				string[] size = args[i + 1].Split('x');
				width = int.Parse(size[0]);
				height = int.Parse(size[1]);
			}
		}

		GameHost host = new GameHost(data, width, height, Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!host.Execute(line))
				break;
		}
		host.Quit();
		Console.Out.Flush();
		return 0;
	}
}
