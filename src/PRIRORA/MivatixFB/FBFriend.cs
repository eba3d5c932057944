using UnityEngine;

namespace PRIRORA.MivatixFB
{
	/// <summary>
	/// A friend from the invitable list. The picture arrives later, when its download finishes.
	/// </summary>
	public class FBFriend
	{
		public string ID { get; set; }
		public string Name { get; set; }
		public Texture2D Picture { get; private set; }

		public void SetPictureFromTexture(Texture2D texture)
		{
			Picture = texture;
		}
	}
}
