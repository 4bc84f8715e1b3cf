using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's typed commands: clicks, taps and drags on the board, keys, waiting and showing
/// what is on screen. Each command runs the frames it takes.
/// </summary>
public static class Player
{
	const float Frame = 1f / 60f;

	/// <summary>Opens the main menu with the data folder for settings and level records.</summary>
	public static void Start(string dataFolder)
	{
		Engine.Reset(dataFolder);
		Scenes.Register();
		Engine.LoadScene("LevelMain");
		Engine.Frame(Frame);
	}

	/// <summary>A click on the active object name; an object whose collider is off takes none.</summary>
	public static bool Click(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null || (go.GetComponent<BoxCollider>() != null && !go.GetComponent<BoxCollider>().enabled)) {
			return false;
		}
		go.SendMessage("OnClick");
		Engine.Frame(Frame);
		return true;
	}

	/// <summary>Where the board tile at col and row is on the screen.</summary>
	public static Vector3 TileOnScreen(int col, int row)
	{
		GridCell cell = BunTableController.Instance.GetGridCellByXY(col, row);
		return GameLevelController.Instance.GameCamera.WorldToScreenPoint(cell.Bun.transform.position);
	}

	/// <summary>A press and release on the board tile at col and row.</summary>
	public static bool Tap(int col, int row)
	{
		if (BunTableController.Instance == null || BunTableController.Instance.GetGridCellByXY(col, row) == null) {
			return false;
		}
		PressAndRelease(col, row);
		return true;
	}

	// Holds the pointer on the tile for a frame, then lets go there.
	static void PressAndRelease(int col, int row)
	{
		Vector3 at = TileOnScreen(col, row);
		Input.Pointer(at, true);
		Engine.Frame(Frame);
		Input.Pointer(at, false);
		Engine.Frame(Frame);
	}

	/// <summary>A press on name, a move over the board to the tile at col and row, a release.</summary>
	public static bool Drag(string name, int col, int row)
	{
		GameObject go = GameObject.Find(name);
		if (go == null || BunTableController.Instance == null || BunTableController.Instance.GetGridCellByXY(col, row) == null) {
			return false;
		}
		Input.Pointer(GameLevelController.Instance.GameCamera.WorldToScreenPoint(go.transform.position), true);
		Engine.Frame(Frame);
		PressAndRelease(col, row);
		return true;
	}

	public static bool Key(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, out key)) {
			return false;
		}
		Input.Press(key);
		Engine.Frame(Frame);
		return true;
	}

	public static void Wait(float seconds)
	{
		Engine.Run(seconds);
	}

	/// <summary>The scene, play status, coins, active labels, clips played since the last show, and
	/// the board by sprite names, top row first.</summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("scene: " + Application.loadedLevelName);
		text.AppendLine("status: " + LoadingController.gameStatus.playStatus);
		text.AppendLine("coins: " + new CoinDbo().CoinNum());
		foreach (GameObject go in Engine.AllObjects()) {
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && go.activeInHierarchy && label.enabled) {
				text.AppendLine("label " + go.name + ": " + label.text);
			}
		}
		text.AppendLine("played: " + string.Join(", ", Engine.Played));
		Engine.Played.Clear();
		if (BunTableController.Instance != null && Application.loadedLevelName == "EasyClixClassic") {
			for (int row = Const.MAX_ROWS_COUNT - 1; row >= 0; row--) {
				List<string> tiles = new List<string>();
				for (int col = 0; col < Const.MAX_COLS_COUNT; col++) {
					GridCell cell = BunTableController.Instance.GetGridCellByXY(col, row);
					tk2dSprite sprite = cell == null || cell.Bun == null ? null : cell.Bun.GetComponent<tk2dSprite>();
					tiles.Add(sprite == null || sprite.CurrentSprite == null ? "-" : sprite.CurrentSprite.name);
				}
				text.AppendLine("row " + row + ": " + string.Join(" ", tiles));
			}
		}
		return text.ToString();
	}

	/// <summary>Runs one typed command; false when it is not understood or cannot be done.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		int col, row;
		float seconds;
		switch (words[0]) {
		case "click":
			return words.Length == 2 && Click(words[1]);
		case "tap":
			return words.Length == 3 && int.TryParse(words[1], out col) && int.TryParse(words[2], out row) && Tap(col, row);
		case "drag":
			return words.Length == 4 && int.TryParse(words[2], out col) && int.TryParse(words[3], out row) && Drag(words[1], col, row);
		case "key":
			return words.Length == 2 && Key(words[1]);
		case "wait":
			if (words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) {
				Wait(seconds);
				return true;
			}
			return false;
		case "show":
			Console.Write(Show());
			return true;
		}
		return false;
	}
}
