/*
 * Wraps one album photo slot so the scene can drive it. The constructor finds the slot's sprite,
 * star, checkbox, check mark and highlight children by name. It hooks the checkbox to a toggle
 * that reports the slot index and new state through a delegate, then clears the slot. The scene
 * shows or hides each piece through small setters and swaps photos in through SetSprite, which
 * frees the previous photo texture. The outer part holds the album's paging limits and the state
 * that the scene's other files share.
 */
using System.Collections.Generic;

using UnityEngine;

using SVGImporter;

using Facebook.MiniJSON;
using PRIRORA.UI;

public partial class AlbumScene : Scene
{
	private class ImageUIObj
	{
		// ================= //
		// CONSTRUCTOR CLASS //
		// ================= //
		public ImageUIObj(Transform root, int index, CheckUncheckDelegate deleg)
		{
			// A null root leaves every field at its default, so each setter falls through its null
			// check and does nothing.
			if (root == null)
				return;

			// Default Initializers
			m_index = index;
			m_deleg = deleg;

			Transform spriteTrans = root.FindChild("spriteObj");
			if (spriteTrans != null)
			{
				m_sRend = spriteTrans.GetComponent<SpriteRenderer>();
				// The prefab's own sprite is kept so that SetSprite(null) can restore it, and so
				// that it is never destroyed as if it were a photo texture.
				m_defaultSprite = m_sRend.sprite;

				// Kept so that SetSprite(null) can undo the per-photo scaling.
				m_defaultScale = m_sRend.transform.localScale;
			}

			Transform favTrans = root.FindChild("star");
			if (favTrans != null)
				m_starObj = favTrans.gameObject;

			Transform checkTrans = root.FindChild("checkbox");
			if (checkTrans != null)
			{
				m_checkButtonObj = checkTrans.gameObject;
				UILib.AddDefaultButton(checkTrans, _OnButtonPress);

				Transform goTrans = checkTrans.FindChild("check");
				if (goTrans != null)
					m_checkObj = goTrans.gameObject;
			}

			Transform highlightTrans = root.FindChild("highlight");
			if (highlightTrans != null)
			{
				m_highlightObj = highlightTrans.gameObject;
				m_highlightObj.SetActive(false);
			}

			// Starts the slot empty: no sprite, and the star, check mark, checkbox and highlight
			// all hidden.
			ResetAll();
		}

		public void ResetAll(bool isSpriteIncluded = true)
		{
			if (UtilityLib.CheckIfOneIsNull(m_sRend, m_starObj, m_checkObj, m_checkButtonObj))
				return;

			// Delete mode passes false so the photos stay on screen while the overlays are
			// cleared.
			if (isSpriteIncluded)
				m_sRend.sprite = null;

			m_starObj.SetActive(false);
			m_checkObj.SetActive(false);
			m_checkButtonObj.SetActive(false);
			m_highlightObj.SetActive(false);
		}

		// ============= //
		// BUTTON METHOD //
		// ============= //
		private void _OnButtonPress()
		{
			if (m_checkButtonObj == null || m_checkObj == null)
				return;

			// Toggle Check
			m_checkObj.SetActive(!m_checkObj.activeSelf);

			if (m_deleg != null)
				m_deleg(m_index, m_checkObj.activeSelf);
		}

		// ================== //
		// SETTERS AND GETTER //
		// ================== //
		public bool IsChecked()
		{
			if (m_checkObj == null)
				return false;

			// Reads activeInHierarchy, so a check mark left on under a hidden checkbox counts as
			// unchecked.
			return m_checkObj.activeInHierarchy;
		}

		public void SetCheckActive(bool isActive)
		{
			if (m_checkObj != null)
				m_checkObj.SetActive(isActive);
		}

		public void SetButtonActive(bool isActive)
		{
			if (m_checkButtonObj != null)
				m_checkButtonObj.SetActive(isActive);
		}

		public void SetHighlightActive(bool isActive)
		{
			if (m_highlightObj != null)
				m_highlightObj.SetActive(isActive);
		}

		public void SetFavoriteActive(bool isActive)
		{
			if (m_starObj != null)
				m_starObj.SetActive(isActive);
		}

		public void SetSprite(Texture2D t)
		{
			if (m_sRend != null)
			{
				// The texture of the photo shown before is made for this slot alone, so it goes.
				if (m_sRend.sprite != null && m_sRend.sprite != m_defaultSprite)
					Object.Destroy(m_sRend.sprite.texture);

				if (t != null)
				{
					// Scales the renderer by ScreenshotManager.TextureSize over the texture's own
					// size; with the sprite built at one pixel per unit and its pivot at the
					// centre, photos of any size are stretched to the same displayed size.
					Vector3 newScale = new Vector3(ScreenshotManager.TextureSize.x / t.width,
						ScreenshotManager.TextureSize.y / t.height,
						1.0f);
					m_sRend.transform.localScale = newScale;

					m_sRend.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 1.0f);
				}
				else
				{
					m_sRend.transform.localScale = m_defaultScale;
					m_sRend.sprite = m_defaultSprite;
				}
			}
		}

		/// <summary>
		/// Receives the slot index (0 to 4, not the album-wide photo index) and whether the check
		/// mark is now on.
		/// </summary>
		public delegate void CheckUncheckDelegate(int index, bool isChosen);

		// ================== //
		// INSTANCE VARIABLES //
		// ================== //
		// COMPONENTS
		private SpriteRenderer m_sRend;

		// GAMEOBJECTS
		private GameObject m_starObj; // floating star image representing favorite [NOT A BUTTON]
		private GameObject m_checkObj, m_checkButtonObj;
		private GameObject m_highlightObj;

		// DEFAULTS
		private Sprite m_defaultSprite;
		private Vector3 m_defaultScale = Vector3.one;

		// DELEGATE
		private CheckUncheckDelegate m_deleg;

		// OTHERS
		private int m_index = -1;
	}
}

public partial class AlbumScene : Scene
{
	/// <summary>
	/// Together these give 20 photo positions per character, numbered page * 5 + slot; for example,
	/// page index 2, slot 3 is photo 13.
	/// </summary>
	private const int MAX_PAGES = 4;
	private const int MAX_PHOTOS_PER_PAGE = 5;
	// ================== //
	// INSTANCE VARIABLES //
	// ================== //
	// CHARACTER
	private int m_charIndex;

	// GAMEOBJECTS
	private GameObject m_rootObj;
	private ImageUIObj[] m_imageObjs;
	private UIButton[] m_buttonObjs;
	private int[] m_favIndices; // indices of photos that are set as favorites (up to two)

	private List<string> m_delList; // list of index that are checked to be deleted
	private bool m_isInDelMode = false;

	private TextMesh m_pageTextMesh;
	private SVGRenderer m_trashRend; // component that renderers trash button

	private GameObject[] m_deleteModeObj; // [0]: delete button [1]: cancel button [2]: twitter [3]: fb

	/// <summary>
	/// Holds a slot on the current page, not an album-wide index; the social buttons add the page
	/// offset when they fetch the photo.
	/// </summary>
	private int m_selectedPhotoIndex = -1; // use to hold the value of selected photo

	private int m_currentPageIndex;
	private float m_startSwipePos;
}
