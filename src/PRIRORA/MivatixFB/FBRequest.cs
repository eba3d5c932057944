namespace PRIRORA.MivatixFB
{
	/// <summary>
	/// An app request received by the player, as read from /me/apprequests: its id, time, text and
	/// data, the app, and who it went to and came from.
	/// </summary>
	public class FBRequest
	{
		public string RequestID { get; set; }
		public string CreatedTime { get; set; }
		public string Message { get; set; }
		public string Data { get; set; }
		public string AppID { get; set; }
		public string AppName { get; set; }
		public string AppNamespace { get; set; }
		public string RecipientID { get; set; }
		public string RecipientName { get; set; }
		public string SenderID { get; set; }
		public string SenderName { get; set; }
	}
}
