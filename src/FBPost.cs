/// <summary>
/// A feed story: who it goes to, its link with name, caption and description, the picture and
/// media, the action link and a reference tag. FBPublisher hands each field on to FB.Feed.
/// </summary>
public class FBPost
{
	public string RecipientID { get; set; }
	public string LinkURL { get; set; }
	public string LinkName { get; set; }
	public string LinkCaption { get; set; }
	public string LinkDescription { get; set; }
	public string ImageURL { get; set; }
	public string MediaSource { get; set; }
	public string ActionName { get; set; }
	public string ActionLink { get; set; }
	public string Reference { get; set; }
}
