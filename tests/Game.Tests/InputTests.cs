using System.Text.RegularExpressions;
using Xunit;

/// <summary>The start's touch screen (--input): a user's taps reach the game as NGUI delivers them, and the screen is read out.</summary>
public class InputTests : Host
{
	[Fact]
	public void TermsAcceptedAndTheTitleTappedShowTheScreenThatFollows()
	{
		string output = StartProcess.Run(DataDir, "title-tap.txt");
		Assert.Contains("[input] tap TouchStart", output);
		string screen = output.Substring(output.LastIndexOf("[screen] "));
		Assert.StartsWith("[screen] CharaMakeScene", screen);
		Assert.Matches(new Regex(@"\n  input_name input="""" \[tap\]\n"), screen);
	}

	[Fact]
	public void AnObjectThatNeverComesEndsTheRunWithTheScreen()
	{
		string output = StartProcess.Run(DataDir, "missing-object.txt", 1);
		Assert.Contains("[input] btn_no_such_button not found", output);
		Assert.Contains("[screen] TitleScene", output);
	}
}
