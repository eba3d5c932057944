/*
 * Sends app invites to a chosen list of friends and fetches the friends that can be invited, each
 * reported through its own delegate as ERROR, FAIL or SUCCESS. Fetching reads the Graph endpoint
 * page by page: each page is parsed into FBFriend objects appended to m_lastFriendList, each
 * friend's picture is queued on FBResourceLoader, and another page is requested while the reply
 * has a next link and an after cursor. The SUCCESS delegate fires after the last page, and
 * FriendList then holds the friends from all pages.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

namespace PRIRORA.MivatixFB.Invite
{
	public class FBInviter
	{	
		//===========================Facebook Invite Callback Variables======================================
		//===========================Send Invite Callback====================================================
		public delegate void FBInviteDelegate(FBCallbackState state, string message);
		private FBInviteDelegate m_sendInviteCallback;
		
		//===========================Set Send Invite Callback================================================
		public void SetSendInviteDelegate(FBInviteDelegate fbDelegate)
		{
			m_sendInviteCallback = fbDelegate;
		}
		
		//===========================Call Send Invite========================================================
		public void CallFBSendInvite(List<FBFriend> friendList, string title, string message)
		{
			if(friendList != null && friendList.Count > 0)
			{
				if(FB.IsInitialized)
				{
					if(FB.IsLoggedIn)
					{
						List<string> idList = new List<string>();
						if(idList != null)
						{
							for(int i=0; i<friendList.Count; i++)
							{
								FBFriend tempFriend = friendList[i];
								// Null entries are skipped; a list holding only nulls leaves no
								// recipients and ends in the "Send Invite Failed" path.
								if(tempFriend != null) idList.Add(tempFriend.ID);
							}
							
							string[] recipientIDs = idList.ToArray();
							if(recipientIDs != null && recipientIDs.Length > 0)
							{
								FBInvite invite = FBData.CreateInvite();
								
								// Non-empty title and message replace the preset text from
								// FBData.CreateInvite; empty or null arguments keep the preset.
								if(!string.IsNullOrEmpty(message)) invite.Message = message;
								
								if(!string.IsNullOrEmpty(title)) invite.Title = title;
								
								// The invite's Data is FBData.INVITE_DATA, which lets FBNotifier
								// file the request under its invite list when it is read back.
								FB.AppRequest(invite.Message, recipientIDs, null, null, null, invite.Data, invite.Title, _SendInviteCallback);
							}
							else _OnSendInviteFail("Send Invite Failed");
						}
						else _OnSendInviteFail("Send Invite Failed");
					}
					else _OnSendInviteFail("User not Logged In");
				}
				else _OnSendInviteFail("Facebook is Uninitialized");
			}
			else _OnSendInviteFail("Empty Friend List");
		}
		private void _SendInviteCallback(FBResult result)
		{			
			// A reply with no error but also no text is treated as a failure with an empty
			// message.
			if(!string.IsNullOrEmpty(result.Error)) _OnSendInviteError(result.Error);
			else if(!string.IsNullOrEmpty(result.Text)) _OnSendInviteSuccess(result.Text);
			else _OnSendInviteFail(string.Empty);
		}
		
		private void _OnSendInviteError(string message)
		{
			if(m_sendInviteCallback != null) m_sendInviteCallback(FBCallbackState.ERROR, message);
		}
		private void _OnSendInviteSuccess(string message)
		{
			if(m_sendInviteCallback != null) m_sendInviteCallback(FBCallbackState.SUCCESS, message);
		}
		private void _OnSendInviteFail(string message)
		{
			if(m_sendInviteCallback != null) m_sendInviteCallback(FBCallbackState.FAIL, message);
		}
		
		//=======================================Get Invitable Friends=====================================
		private List<FBFriend> m_lastFriendList;
		public List<FBFriend> FriendList
		{
			get{return m_lastFriendList;}
		}
		
		/// <summary>
		/// Each page asks for up to 512 friends; later pages reuse this path with an after cursor
		/// appended.
		/// </summary>
		private const string GRAPH_ENDPOINT_INVITE_USERS = "me/invitable_friends?limit=512";
		
		private FBInviteDelegate m_invitableFriendCallback;
		
		public void SetInvitableFriendDelegate(FBInviteDelegate fbDelegate)
		{
			m_invitableFriendCallback = fbDelegate;
		}
		public void CallFBInvitableFriends()
		{
			m_lastFriendList = new List<FBFriend>();
			
			if(FB.IsInitialized)
			{
				if(FB.IsLoggedIn) FB.API(GRAPH_ENDPOINT_INVITE_USERS, HttpMethod.GET, _InvitableFriendCallback);
				else 
				{
					_OnInvitableFriendFail("User not Logged In");
				}
			}
			else 
			{
				_OnInvitableFriendFail("Facebook is Uninitialized");
			}
		}
		
		private void _InvitableFriendCallback(FBResult result)
		{
			if(!string.IsNullOrEmpty(result.Error)) 
			{
				_OnInvitableFriendError(result.Error);
			}
			else if(!string.IsNullOrEmpty(result.Text)) 
			{
				_OnInvitableFriendSuccess(result.Text);
			}
			else 
			{
				_OnInvitableFriendFail(string.Empty);
			}
		}
		
		private void _OnInvitableFriendError(string message)
		{
			if(m_invitableFriendCallback != null) m_invitableFriendCallback(FBCallbackState.ERROR, message);
		}
		private void _OnInvitableFriendSuccess(string message)
		{
			// The delegate is called only when parsing reports that no further page was requested;
			// otherwise the next page's callback arrives later and decides. Its message is the raw
			// text of that last page only.
			if(_GetInvitableFriends(message, ref m_lastFriendList))
			{
				if(m_invitableFriendCallback != null) m_invitableFriendCallback(FBCallbackState.SUCCESS, message);
			}
		}
		private void _OnInvitableFriendFail(string message)
		{
			if(m_invitableFriendCallback != null) m_invitableFriendCallback(FBCallbackState.FAIL, message);
		}
		
		/// <summary>
		/// Returns false only when it has started a request for another page; an unparseable reply
		/// or a null list returns true.
		/// </summary>
		private bool _GetInvitableFriends(string jsonString, ref List<FBFriend> friendList)
		{
			Dictionary<string, object> dictionary = Json.Deserialize(jsonString) as Dictionary<string, object>;
			if(dictionary != null && friendList != null)
			{
				// data object
				object data;
				if(dictionary.TryGetValue("data", out data))
				{	
					List<object> allFriends = data as List<object>;
					
					if(allFriends != null)
					{
						for(int i=0; i<allFriends.Count; ++i)
						{
							Dictionary<string, object> aFriend = allFriends[i] as Dictionary<string, object>;
							if(aFriend != null)
							{
								// Entries that are not JSON objects are ignored, but an object
								// missing name, id or picture still yields a friend with those
								// fields left unset.
								FBFriend tempFriend = new FBFriend();
								object temp;
								if(aFriend.TryGetValue("name", out temp))
								{
									tempFriend.Name = temp as string;
								}
								if(aFriend.TryGetValue("id", out temp))
								{
									tempFriend.ID = temp as string;
								}
								object pictureData;
								if(aFriend.TryGetValue("picture", out pictureData))
								{
									// The picture URL is read from picture.data.url; when present
									// it is queued for download against this friend object, so the
									// texture arrives later, after the friend is already in the
									// list.
									Dictionary<string, object> holder = pictureData as Dictionary<string, object>;
									if(holder != null)
									{
										object data1;
										if(holder.TryGetValue("data", out data1))
										{
											Dictionary<string, object> dataContent = data1 as Dictionary<string, object>;
											if(dataContent != null)
											{
												object url;
												if(dataContent.TryGetValue("url", out url))
												{
													string pictureUrl = url as string;
													if(!string.IsNullOrEmpty(pictureUrl)) 
													{
														_GetPictureFromUrl(ref tempFriend, pictureUrl);
													}
												}
											}
										}
									}
								}
								
								friendList.Add(tempFriend);
								
							}
						}
					}
				}
				
				// paging
				object paging;
				// Another page is fetched only when paging.next and paging.cursors.after are both
				// non-empty; if either is missing the current page is treated as the last.
				if(dictionary.TryGetValue("paging", out paging))
				{
					Dictionary<string, object> pagingInfo = paging as Dictionary<string, object>;
					if(pagingInfo != null) 
					{
						bool hasNext = false;
						object next;
						if(pagingInfo.TryGetValue("next", out next))
						{
							string nextString = (string)next;
							if(!string.IsNullOrEmpty(nextString)) hasNext = true;
						}
					
						if(hasNext)
						{
							object cursors;
							if(pagingInfo.TryGetValue("cursors", out cursors))
							{
								Dictionary<string, object> cursorsInfo = cursors as Dictionary<string, object>;
								if(cursorsInfo != null)
								{
									object after;
									if(cursorsInfo.TryGetValue("after", out after))
									{
										string afterString = (string)after;
										if(!string.IsNullOrEmpty(afterString))
										{
											_GetNextInvitableFriendList(afterString);
											
											return false;
										}
									}
								}
							}
						}
					}
				}
			}
			
			return true;
		}
		
		private void _GetNextInvitableFriendList(string after)
		{
			if(FB.IsInitialized)
			{
				// An after cursor of "abc" produces me/invitable_friends?limit=512&after=abc; the
				// reply re-enters the same callback, so its friends are appended to the same list.
				if(FB.IsLoggedIn) FB.API(GRAPH_ENDPOINT_INVITE_USERS + "&after=" + after, HttpMethod.GET, _InvitableFriendCallback);
				else 
				{
					_OnInvitableFriendFail("User not Logged In");
				}
			}
			else 
			{
				_OnInvitableFriendFail("Facebook is Uninitialized");
			}
		}
		
		private void _GetPictureFromUrl(ref FBFriend friend, string url)
		{
			if(FBResourceLoader.Instance != null)
			{
				// Without a live loader the picture is not fetched and the friend stays without a
				// picture.
				FBResourceLoader.Instance.AddResource(ref friend, url);
			}
		}
	}
}
