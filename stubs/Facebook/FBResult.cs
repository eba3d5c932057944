// Stand-in for the Facebook SDK for Unity 6.x: FBResult, the answer handed to a FacebookDelegate.

/// <summary>
/// One answer of the stand-in services. They never fail, so no answer carries an error.
/// </summary>
public class FBResult
{
	public FBResult(string text)
	{
		Text = text;
	}

	public string Text { get; private set; }
	public string Error { get { return null; } }
}
