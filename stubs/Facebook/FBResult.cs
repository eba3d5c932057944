// Stand-in for the Facebook SDK for Unity 6.x: FBResult, the answer handed to a FacebookDelegate.

/// <summary>
/// One answer of the stand-in services: its text, or the error of a request they refuse.
/// </summary>
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}
