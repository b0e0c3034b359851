// The touch screen and the keyboard: a script of the player's input, run on the player loop (--input FILE).
using UnityEngine;

public class InputScript
{
	readonly string[] _lines;
	readonly int _maxFrames;
	public int Frames;

	public InputScript(string[] lines, int maxFrames)
	{
		_lines = lines;
		_maxFrames = maxFrames;
	}

	public int Run()
	{
		Frames = PlayerLoop.Run(_maxFrames);
		return 0;
	}
}
