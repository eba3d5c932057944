/*
 * Reads the current user's app requests from the Graph API, splits them into invites and other
 * requests, and deletes requests by ID, reporting each operation through its own delegate as
 * ERROR, FAIL or SUCCESS. A successful read is parsed into FBRequest objects before the read
 * delegate runs, so RequestList and InviteList are current inside that callback. Both Graph calls
 * put FB.AccessToken into the query string of the endpoint.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

namespace PRIRORA.MivatixFB.Notify
{
	public class FBNotifier 
	{
		//===========================Facebook Read Requests Variables========================================
		//===========================Facebook Read Request Callback==========================================
		public delegate void FBNotifDelegate(FBCallbackState state, string message);
		private FBNotifDelegate m_readAllRequestsCallback;
		/// <summary>
		/// Filled by GetRequests: requests tagged with FBData.INVITE_DATA go to m_lastInviteList,
		/// everything else to m_lastRequestList.
		/// </summary>
		private List<FBRequest> m_lastRequestList;
		private List<FBRequest> m_lastInviteList;
		
		//============================Facebook Read Request Callback Set============================
		public void SetReadAllRequestsDelegate(FBNotifDelegate fbDelegate)
		{
			m_readAllRequestsCallback = fbDelegate;
		}
		
		//=============================End Facebook Read Requests Variables=========================
		
		public List<FBRequest> RequestList
		{
			get{return m_lastRequestList;}
		}
		public List<FBRequest> InviteList
		{
			get{return m_lastInviteList;}
		}
		
		private static string _GetGraphEndpointReadAllRequests(string accessToken)
		{
			return "/me/apprequests?access_token=" + accessToken;
		}
		public void CallFBReadAllRequests()
		{
			// Only the request list is reset here; the invite list keeps its previous contents
			// until a successful reply is parsed.
			m_lastRequestList = new List<FBRequest>();
			if(FB.IsInitialized)
			{
				// The reply is read as a single page; any paging information in it is not
				// followed.
				if(FB.IsLoggedIn) FB.API(_GetGraphEndpointReadAllRequests(FB.AccessToken), HttpMethod.GET, _OnReadAllRequestCallback);
				else _OnReadAllRequestsFail("User not Logged In");
			}
			else _OnReadAllRequestsFail("Facebook is Uninitialized");
		}
		
		private void _OnReadAllRequestCallback(FBResult result)
		{
			if(!string.IsNullOrEmpty(result.Error)) _OnReadAllRequestsError(result.Error);
			else if(!string.IsNullOrEmpty(result.Text)) _OnReadAllRequestsSuccess(result.Text);
			else _OnReadAllRequestsFail(string.Empty);
		}

		private void _OnReadAllRequestsError(string message)
		{
			if(m_readAllRequestsCallback != null) m_readAllRequestsCallback(FBCallbackState.ERROR, message);
		}
		private void _OnReadAllRequestsSuccess(string message)
		{
			// Parsing runs before the delegate so that the lists are ready when it is called; the
			// delegate still receives the raw JSON text.
			GetRequests(message);
			if(m_readAllRequestsCallback != null) m_readAllRequestsCallback(FBCallbackState.SUCCESS, message);
		}
		private void _OnReadAllRequestsFail(string message)
		{
			if(m_readAllRequestsCallback != null) m_readAllRequestsCallback(FBCallbackState.FAIL, message);
		}
		
		// parses all the requests and stores them in the lists
		public void GetRequests(string jsonString)
		{
			// GetRequests is public, so JSON obtained elsewhere can be parsed into the same lists;
			// both lists are replaced on every call, so an unparseable string leaves them empty.
			Dictionary<string, object> dictionary = Json.Deserialize(jsonString) as Dictionary<string, object>;
			
			m_lastRequestList = new List<FBRequest>();
			m_lastInviteList = new List<FBRequest>();
			
			if(dictionary != null)
			{
				object data;
				if(dictionary.TryGetValue("data", out data))
				{	
					List<object> contentList = data as List<object>;
					
					if(contentList != null)
					{
						for(int i=0; i<contentList.Count; ++i)
						{
							Dictionary<string, object> requestContent = contentList[i] as Dictionary<string, object>;
							if(requestContent != null)
							{
								FBRequest tempRequest = new FBRequest();
								
								object temp;
								// Each field is read only when present and ends up null when its
								// JSON value is not a string.
								if(requestContent.TryGetValue("id", out temp)) tempRequest.RequestID = temp as string;
								if(requestContent.TryGetValue("created_time", out temp)) tempRequest.CreatedTime = temp as string;
								if(requestContent.TryGetValue("message", out temp)) tempRequest.Message = temp as string;
								// The request's data field carries the tag set when it was sent,
								// such as FBData.INVITE_DATA from FBInviter.
								if(requestContent.TryGetValue("data", out temp)) tempRequest.Data = temp as string;
								
								object application;
								// Application, recipient and sender details come from nested
								// objects; a missing or non-object entry just leaves those fields
								// unset.
								if(requestContent.TryGetValue("application", out application))
								{
									Dictionary<string, object> appDict = application as Dictionary<string, object>;
									if(appDict != null)
									{
										object temp1;
										if(appDict.TryGetValue("id", out temp1)) tempRequest.AppID = temp1 as string;
										if(appDict.TryGetValue("name", out temp1)) tempRequest.AppName = temp1 as string;
										if(appDict.TryGetValue("namespace", out temp1)) tempRequest.AppNamespace = temp1 as string;
									}
								}

								object to;
								if(requestContent.TryGetValue("to", out to))
								{
									Dictionary<string, object> toDict = to as Dictionary<string, object>;
									if(toDict != null)
									{
										object temp1;
										if(toDict.TryGetValue("id", out temp1)) tempRequest.RecipientID = temp1 as string;
										if(toDict.TryGetValue("name", out temp1)) tempRequest.RecipientName = temp1 as string;
									}
								}
								
								object from;
								if(requestContent.TryGetValue("from", out from))
								{
									Dictionary<string, object> fromDict = from as Dictionary<string, object>;
									if(fromDict != null)
									{
										object temp1;
										if(fromDict.TryGetValue("id", out temp1)) tempRequest.SenderID = temp1 as string;
										if(fromDict.TryGetValue("name", out temp1)) tempRequest.SenderName = temp1 as string;
									}
								}
								
							
								// The comparison is exact and case-sensitive; a request with no
								// data field has a null Data and goes to the request list.
								if(FBData.INVITE_DATA.Equals(tempRequest.Data)) m_lastInviteList.Add(tempRequest);
								else m_lastRequestList.Add(tempRequest);
							}
						}
					}
				}
			}
		}
		
		
		//=============================End Facebook Read Requests Variables=======================
		
		//=============================Facebook Delete Requests Variables=========================
		//=============================Facebook Delete Request Callback===========================
		private FBNotifDelegate m_deleteRequestCallback;
		
		//============================Facebook Delete Request Callback Set========================
		public void SetDeleteRequestDelegate(FBNotifDelegate fbDelegate)
		{
			m_deleteRequestCallback = fbDelegate;
		}
		
		
		/// <summary>
		/// The endpoint is the request ID itself, e.g. ID "123_456" with token T gives
		/// "123_456?access_token=T", sent with DELETE.
		/// </summary>
		private static string _GetGraphEndpointDeleteRequests(string requestID, string userToken)
		{
			return requestID + "?access_token=" + userToken;	
		}
		public void CallFBDeleteRequest(string requestID)
		{
			_CallFBDeleteRequest(requestID);
		}
		public void CallFBDeleteRequest(FBRequest request)
		{
			// A null request fails at once without contacting Facebook.
			if(request != null) _CallFBDeleteRequest(request.RequestID);
			else _OnDeleteRequestFail("Invalid Request");
		}
		private void _CallFBDeleteRequest(string requestID)
		{
			if(FB.IsInitialized)
			{
				if(FB.IsLoggedIn) FB.API(_GetGraphEndpointDeleteRequests(requestID, FB.AccessToken), HttpMethod.DELETE, _OnDeleteRequestCallback);
				else _OnDeleteRequestFail("User not Logged In");
			}
			else _OnDeleteRequestFail("Facebook is Uninitialized");
		}
		private void _OnDeleteRequestCallback(FBResult result)
		{
			// As with reading, a reply with neither error nor text counts as a failure with an
			// empty message.
			if(!string.IsNullOrEmpty(result.Error)) _OnDeleteRequestError(result.Error);
			else if(!string.IsNullOrEmpty(result.Text)) _OnDeleteRequestSuccess(result.Text);
			else _OnDeleteRequestFail(string.Empty);
		}
		
		private void _OnDeleteRequestError(string message)
		{
			if(m_deleteRequestCallback != null) m_deleteRequestCallback(FBCallbackState.ERROR, message);
		}
		private void _OnDeleteRequestSuccess(string message)
		{
			if(m_deleteRequestCallback != null) m_deleteRequestCallback(FBCallbackState.SUCCESS, message);
		}
		private void _OnDeleteRequestFail(string message)
		{
			if(m_deleteRequestCallback != null) m_deleteRequestCallback(FBCallbackState.FAIL, message);
		}
	}
}
