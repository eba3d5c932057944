// Stand-in for the Facebook SDK for Unity 6.x: the namespace Facebook with HttpMethod and the
// delegates of FB's calls.
namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);
}
