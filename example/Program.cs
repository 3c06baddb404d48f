using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using BOARD;

/// <summary>
/// Plays the host's part: loads the game scene for a level, turns typed lines into touches and
/// prints the board whenever it waits for input.
/// usage: dotnet run --project example -- LEVEL   then lines: drag c,r c,r ... | tap c,r | show | quit
/// </summary>
static class Program
{
	static void Main(string[] args)
	{
		EngineHost.Reset();
		int level = 1;
		if (args.Length > 0 && (!int.TryParse(args[0], out level) || level < 1 || level > DB.LEVEL_DATA.Length))
		{
			Console.WriteLine("usage: dotnet run --project example -- LEVEL   (a level from 1 to " + DB.LEVEL_DATA.Length + ")");
			return;
		}
		TELROZOLevel.selected_map = level - 1;
		SceneManager.LoadScene("_3_GameScene");
		EngineHost.Frame();
		Settle();
		Print();

		string line;
		while (null != (line = Console.ReadLine()))
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				switch (words[0])
				{
					case "quit":
						return;
					case "show":
						break;
					case "tap" when words.Length > 1:
					case "drag" when words.Length > 1:
						Touch(words);
						Settle();
						break;
					default:
						Console.WriteLine("commands: drag c,r c,r ... | tap c,r | show | quit");
						continue;
				}
			}
			catch (FormatException)
			{
				Console.WriteLine("cells are given as col,row, e.g. 0,6");
				continue;
			}
			Print();
		}
	}

	static void Touch(string[] words)
	{
		GameObject[] cells = Array.ConvertAll(words[1..], Tile);
		EngineHost.Press(cells[0]);
		EngineHost.Frame();
		for (int i = 1; i < cells.Length; i++)
		{
			EngineHost.MoveTo(cells[i]);
			EngineHost.Frame();
		}
		EngineHost.Release();
		EngineHost.RunFrames(3);
	}

	static GameObject Tile(string cell)
	{
		string[] parts = cell.Split(',');
		int col, row;
		TELROZOTile tile = parts.Length == 2 && int.TryParse(parts[0], out col) && int.TryParse(parts[1], out row) ? GKSBOARDSTATE.Instance.GetTileAt(col, row) : null;
		if (null == tile)
			throw new FormatException();
		return tile.gameObject;
	}

	static void Settle()
	{
		EngineHost.RunUntil(() => GKSBOARDSTATE.Instance.CheckIfIsState(BoardState.ACCEPT_INPUT)
			|| (TELROZOLevel.RemainingMoves <= 0 && GKSBOARDSTATE.Instance.CheckIfIsState(BoardState.IDLE)));
	}

	static void Print()
	{
		Console.WriteLine("     0      1      2      3      4      5      6");
		for (int row = 0; row < 7; row++)
		{
			string text = row + " ";
			for (int col = 0; col < 7; col++)
				text += " " + Code(GKSBOARDSTATE.Instance.GetTileAt(col, row)).PadRight(6);
			Console.WriteLine(text);
		}
		Console.WriteLine("moves left: " + TELROZOLevel.RemainingMoves + "  score: " + TELROZOLevel.currentScore);
	}

	/// <summary>
	/// Two letters per tile (initials for IDs with '_'), then an overlay mark and its level,
	/// e.g. "FI+SL1" for a fire tile under slime level 1.
	/// </summary>
	static string Code(TELROZOTile tile)
	{
		if (null == tile)
			return "..";
		string id = tile.tile_type.ID;
		string[] parts = id.Split('_');
		string code = parts.Length > 1 ? parts[0].Substring(0, 1) + parts[1].Substring(0, 1) : id.Substring(0, Math.Min(2, id.Length));
		if (tile.isInfected)
			code += "+" + tile.InfectionType.ToString().Substring(0, 2) + tile.infectionLevel;
		return code;
	}
}
