/*
 * Downloads one friend's picture through the resource loader and, once the download succeeds,
 * hands the texture to that friend.
 */
using UnityEngine;

namespace PRIRORA.MivatixFB
{
	public class FBInvitableResource : FBResource
	{
		private FBFriend m_invitableFriend;
		
		public FBInvitableResource(ref FBFriend friend, string url) : base(url)
		{
			m_invitableFriend = friend;
		}
		
		protected override void OnSuccess()
		{
			if(m_invitableFriend != null)
				m_invitableFriend.SetPictureFromTexture(m_www.texture);
		}
	}
}
