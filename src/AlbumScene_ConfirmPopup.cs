/*
 * Loads the current page's stored photos into the slots and runs the delete confirmation popup.
 * The popup is a child scene that receives the popup root and a delete delegate. Panel "0" asks
 * for confirmation, and confirming runs the delegate, then swaps to panel "1", whose button closes
 * the popup. Cancel and OK both hide the root and exit the child scene. The device back button
 * behaves like the on-screen back button.
 */
using UnityEngine;

using SVGImporter;

using PRIRORA.UI;

public partial class AlbumScene : Scene
{
	/// <summary>
	/// Every slot with a stored photo gets a fresh texture for page * 5 + slot; slots with no
	/// stored photo go back to the prefab's default sprite.
	/// </summary>
	private void _PopulateImages()
	{
		if (m_imageObjs == null || DataManager.Instance == null)
			return;

		for (int i = 0; i < m_imageObjs.Length; ++i)
		{
			// Slot i on page p reads photo p * 5 + i; a null array means nothing is stored there.
			byte[] array = DataManager.Instance.GetPhoto(m_charIndex, m_currentPageIndex * MAX_PHOTOS_PER_PAGE + i);
			if (array == null)
			{
				m_imageObjs[i].SetSprite(null);
				continue;
			}

			// LoadImage resizes the zero-sized texture to the decoded image and Apply uploads it;
			// SetSprite then holds the texture and destroys it when it is replaced.
			Texture2D t = new Texture2D(0, 0, TextureFormat.ARGB32, false);

			t.LoadImage(array);
			t.Apply();
			m_imageObjs[i].SetSprite(t);
		}
	}
}

public partial class AlbumScene : Scene
{
	public override void OnDeviceBackButtonPress()
	{
		_OnBackButtonPress();
	}
}
// ==================================== //
// AlbumConfirmPopupScene -- INNER CLASS //
// ==================================== //
public partial class AlbumScene : Scene
{
	private class AlbumConfirmPopupScene : Scene
	{
		// ===================== //
		// INNER CLASS CONSTANTS //
		// ===================== //
		public delegate void OnDeleteDeleg();

		// ========================== //
		// INNER CLASS INITIALIZATION //
		// ========================== //
		protected override void _InitializeScene(params object[] param)
		{
			// Expects exactly the popup root and the delete delegate, in that order; any other
			// count leaves the fields null, so _HasInitializeScene reports false.
			if (param.Length != 2)
				return;

			m_root = (Transform)param[0];
			m_deleg = (OnDeleteDeleg)param[1];

			if (m_root == null)
				return;

			// Set active
			m_root.gameObject.SetActive(true);

			Transform bgTrans = m_root.FindChild("bg");
			// The background is stretched to the screen so it covers the album behind the popup.
			bgTrans.SetLossyScale(new Vector3(Screen.width, Screen.height, 1.0f));

			Transform first = m_root.FindChild("0");
			if (first != null)
			{
				m_firstObj = first.gameObject;

				// Cancel Button
				Transform cancelTrans = first.FindChild("cancel button");
				if (cancelTrans != null)
				{
					UIButton cancelButton = UILib.AddDefaultButton(cancelTrans, _OnExitScene);
					cancelButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

					// Transform
					Transform textTrans = cancelTrans.FindChild("text");

					// Components
					MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

					// While the button is hovered, its label drops and hides; hover off restores
					// the label's resting position.
					cancelButton.HoverOffDeleg = () =>
					{
						textTrans.localPosition = new Vector3(0f, 5f, 0f);
						textMesh.enabled = true;
					};

					cancelButton.HoverOverDeleg = () =>
					{
						textTrans.localPosition = new Vector3(0f, -3.48f, 0f);
						textMesh.enabled = false;
					};
				}

				// Delete Button
				Transform deleteTrans = first.FindChild("delete button");
				if (deleteTrans != null)
				{
					UIButton deleteButton = UILib.AddDefaultButton(deleteTrans, _OnConfirmButtonPress);
					deleteButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

					// Transforms
					Transform textTrans = deleteTrans.FindChild("text");

					// Components
					MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

					deleteButton.HoverOffDeleg = () =>
					{
						// The delete label rests slightly to the right of the other labels.
						textTrans.localPosition = new Vector3(2.16f, 5f, 0f);
						textMesh.enabled = true;
					};

					deleteButton.HoverOverDeleg = () =>
					{
						textTrans.localPosition = new Vector3(0f, -3.48f, 0f);
						textMesh.enabled = false;
					};
				}
			}

			Transform success = m_root.FindChild("1");
			if (success != null)
			{
				m_secondObj = success.gameObject;

				// Ok Button
				Transform okTrans = success.FindChild("button");
				if (okTrans != null)
				{
					UIButton okButton = UILib.AddDefaultButton(okTrans, _OnExitScene);
					okButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

					// Transforms
					Transform textTrans = okTrans.FindChild("text");

					// Components
					MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

					okButton.HoverOffDeleg = () =>
					{
						textTrans.localPosition = new Vector3(0f, 5f, 0f);
						textMesh.enabled = true;
					};

					okButton.HoverOverDeleg = () =>
					{
						textTrans.localPosition = new Vector3(0f, -3.48f, 0f);
						textMesh.enabled = false;
					};
				}
			}

			// Every opening starts on the confirm panel with the success panel hidden.
			m_firstObj.SetActive(true);
			m_secondObj.SetActive(false);
		}

		protected override bool _HasInitializeScene()
		{
			if (UtilityLib.CheckIfOneIsNull(m_root, m_deleg, m_firstObj, m_secondObj))
				return false;

			return true;
		}
		// ================== //
		// INSTANCE VARIABLES //
		// ================== //
		// TRANSFORM
		private Transform m_root;

		// GAMEOBJECT
		private GameObject m_firstObj;
		private GameObject m_secondObj;

		// DELEGATE
		private OnDeleteDeleg m_deleg;
		// ======= //
		// METHODS //
		// ======= //
		private void _OnExitScene()
		{
			m_root.gameObject.SetActive(false);
			if (SceneManager.Instance != null)
				SceneManager.Instance.ExitCurrentScene();
		}

		private void _OnConfirmButtonPress()
		{
			// The delegate does the deletion before the panel swap, so the success panel appears
			// once the album has been refreshed.
			if (m_deleg != null)
				m_deleg();

			m_firstObj.SetActive(false);
			m_secondObj.SetActive(true);
		}
	}
}
