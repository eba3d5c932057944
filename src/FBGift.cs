/// <summary>
/// An app request that carries an object (brag, gift or response); Data tags its kind.
/// </summary>
public class FBGift
{
	public string ObjectID { get; set; }
	public string Title { get; set; }
	public string Message { get; set; }
	public string Data { get; set; }
}
