// Stand-in for the Facebook SDK for Unity 6.x: FB, with a local sign-in service and a local Graph
// in place of Facebook's servers, and no network. Init and Logout act at once. Every other call
// answers on the next frame, as the SDK's dialogs and requests do, with text made from the call:
// a token from the permissions, a new id for each post or request. The local Graph holds no
// friends and no requests, so a GET lists nothing, and it refuses a photo posted without an image.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Facebook;
using UnityEngine;

public static class FB
{
	/// <summary>
	/// The last id handed out by the local sign-in or Graph.
	/// </summary>
	private static long s_lastId = 0;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string AccessToken { get; private set; }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		IsInitialized = true;
		AccessToken = string.Empty;
		if(onInitComplete != null) onInitComplete();
	}

	/// <summary>
	/// The sign-in grants what is asked; the token is made from the permissions and the sign-in's
	/// number.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		string token = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(scope + "#" + (++s_lastId)));
		_Answer("login (" + scope + ")", callback, delegate() {
			IsLoggedIn = true;
			AccessToken = token;
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "access_token", token } });
		});
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		AccessToken = string.Empty;
		Debug.Log("Facebook: logged out");
	}

	/// <summary>
	/// A POST makes a new object and answers its id; a GET answers an empty list; a DELETE answers
	/// true.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		string text;
		if(method == HttpMethod.GET) text = "{\"data\":[]}";
		else if(method == HttpMethod.DELETE) text = "true";
		else text = JsonSerializer.Serialize(new Dictionary<string, object> { { "id", (++s_lastId).ToString() } });
		_Answer(method + " " + query, callback, delegate() { return text; });
	}

	/// <summary>
	/// A POST with files answers the new id with each file's field, name and byte count. A
	/// me/photos POST without a non-empty "image" file answers an error.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
	{
		Dictionary<string, object> answer = new Dictionary<string, object>();
		int imageSize = 0;
		foreach((string field, string fileName, byte[] data) file in formData.m_files)
		{
			int size = file.data == null ? 0 : file.data.Length;
			if(file.field == "image") imageSize = size;
			answer[file.field] = new Dictionary<string, object> { { "file", file.fileName }, { "size", size } };
		}
		string error = null;
		if(method == HttpMethod.POST && query == "me/photos" && imageSize == 0) error = "(#324) Requires upload file";
		else answer["id"] = (++s_lastId).ToString();
		string text = JsonSerializer.Serialize(answer);
		_Answer(method + " " + query, callback, delegate() { return text; }, error);
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
	                        string mediaSource, string actionName, string actionLink, string reference,
	                        Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		string id = (string.IsNullOrEmpty(toId) ? "me" : toId) + "_" + (++s_lastId);
		string text = JsonSerializer.Serialize(new Dictionary<string, object> { { "id", id } });
		_Answer("feed " + linkName, callback, delegate() { return text; });
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
	                              string data, string title, FacebookDelegate callback)
	{
		string text = JsonSerializer.Serialize(new Dictionary<string, object> { { "request", (++s_lastId).ToString() }, { "to", to } });
		_Answer("app request " + title, callback, delegate() { return text; });
	}

	private static void _Answer(string call, FacebookDelegate callback, System.Func<string> answer, string error = null)
	{
		Answer holder = new GameObject("FacebookAnswer").AddComponent<Answer>();
		holder.m_call = call;
		holder.m_callback = callback;
		holder.m_answer = answer;
		holder.m_error = error;
	}

	/// <summary>
	/// Hands one answer to its callback on the frame after the call, then goes away.
	/// </summary>
	private class Answer : MonoBehaviour
	{
		public string m_call;
		public FacebookDelegate m_callback;
		public System.Func<string> m_answer;
		public string m_error;

		private void Update()
		{
			Destroy(gameObject);
			string text = m_error == null ? m_answer() : string.Empty;
			Debug.Log("Facebook: " + m_call + " -> " + (m_error == null ? text : "error " + m_error));
			if(m_callback != null) m_callback(new FBResult(text, m_error));
		}
	}
}
