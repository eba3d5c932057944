/*
 * Plain data holders for a request token and an access token, each with its secret. The access
 * token also carries a user id and screen name. Each ToString writes every property into one
 * bracketed line.
 */
namespace Twitter {
public class RequestTokenResponse
{
	public RequestTokenResponse ()
	{
	}

	public string Token { get; set; }
	public string TokenSecret { get; set; }

	public override string ToString ()
	{
		return string.Format ("[RequestTokenResponse: Token={0}, TokenSecret={1}]", Token, TokenSecret);
	}
}

public class AccessTokenResponse
{
	public AccessTokenResponse ()
	{
	}

	public string Token { get; set; }
	public string TokenSecret { get; set; }
	public string UserId { get; set; }
	public string ScreenName { get; set; }

	public override string ToString ()
	{
		return string.Format ("[AccessTokenResponse: Token={0}, TokenSecret={1}, UserId={2}, ScreenName={3}]", Token, TokenSecret, UserId, ScreenName);
	}
}

}
