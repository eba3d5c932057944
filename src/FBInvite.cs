/// <summary>
/// An invite app request; Data tags it as an invite for FBNotifier.
/// </summary>
public class FBInvite
{
	public string Title { get; set; }
	public string Message { get; set; }
	public string Data { get; set; }
}
