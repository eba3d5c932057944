/*
 * Builds the album scene from its prefab for one character index. It reads the saved favorites,
 * scales and positions the layout, wraps the five photo slots and wires the back, arrow, trash,
 * delete, cancel and social buttons. The delete, cancel, Twitter and Facebook buttons sit in a
 * fixed four-element array that delete mode and photo selection toggle by position. The scene then
 * starts outside delete mode, loads the first page, registers the Facebook and Twitter callbacks
 * and fades in. The init check reports failure while any required object is missing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SVGImporter;
using Facebook.MiniJSON;

using PRIRORA.UI;

public partial class AlbumScene : Scene
{
	protected override void _InitializeScene(params object[] param)
	{
		// Takes exactly one parameter, the character index as a boxed int; anything else leaves
		// the scene uninitialised.
		if (param == null || param.Length != 1 || DataManager.Instance == null)
			return;

		m_charIndex = (int)param[0];
		m_favIndices = DataManager.Instance.GetFavPhotoIndices(m_charIndex);

		// Load objects
		m_rootObj = ResourceLoader.GetResource(PrefabID.AlbumRoot);
		if (m_rootObj == null)
			return;

		Transform bgTrans = m_rootObj.transform.FindChild("bg");
		bgTrans.SetLossyScale(new Vector3(Screen.width, Screen.height, 1.0f));
		UILib.AutoPositionOnScreen(m_rootObj.transform);

		// Initialize Delete Container
		m_delList = new List<string>();

		// Photo buttons
		Transform photoRootTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/photo root");
		if (photoRootTrans != null)
		{
			m_imageObjs = new ImageUIObj[MAX_PHOTOS_PER_PAGE];
			m_buttonObjs = new UIButton[MAX_PHOTOS_PER_PAGE];
			for (int i = 0; i < MAX_PHOTOS_PER_PAGE; i++)
			{
				Transform goTrans = photoRootTrans.FindChild(i.ToString());
				if (goTrans != null)
				{
					// Copies i so that each closure keeps its own slot number instead of the
					// loop's final value.
					int index = i; // for values that depends on 'i'
					m_buttonObjs[i] = UILib.AddDefaultButton(goTrans, () => { _OnPhotoPress(index); });
					// Photo slots get no hover animation; the highlight set in _OnPhotoPress marks
					// the selection instead.
					m_buttonObjs[i].SetAnimation(UIButton.HoverAnimTypes.NONE);

					// The check delegate lets delete mode record slot checks into m_delList.
					m_imageObjs[i] = new ImageUIObj(goTrans, index, _OnCheckButtonPress);
				}
			}
			_UpdateShownFav();
		}

		// Back button
		Transform backButTrans = m_rootObj.transform.FindChild("UPPER_LEFT/back button");
		if (backButTrans != null)
		{
			UIButton backButton = UILib.AddDefaultButton(backButTrans, _OnBackButtonPress);
			backButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
		}

		// Left Arrow
		Transform lArrowTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/left arrow");
		if (lArrowTrans != null)
		{
			UIButton lButton = UILib.AddDefaultButton(lArrowTrans, _OnPrevButtonPress);
			lButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
		}

		// Right Arrow
		Transform rArrowTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/right arrow");
		if (rArrowTrans != null)
		{
			UIButton rButton = UILib.AddDefaultButton(rArrowTrans, _OnNextButtonPress);
			rButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
		}

		// Page Number
		Transform pageTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/page number");
		if (pageTrans != null)
		{
			m_pageTextMesh = pageTrans.GetComponent<TextMesh>();
		}

		// Trash Button
		Transform trashTrans = m_rootObj.transform.FindChild("UPPER_RIGHT/trash button");
		if (trashTrans != null)
		{
			UIButton trashButton = UILib.AddDefaultButton(trashTrans, _OnTrashButtonPress);
			trashButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.DeleteButtonPress));

			m_trashRend = trashTrans.GetComponent<SVGRenderer>();
		}

		// Created before the lookups so each button found lands at its fixed position.
		m_deleteModeObj = new GameObject[4];

		Transform popupRoot = m_rootObj.transform.FindChild("MIDDLE_CENTER/Popup");
		if (popupRoot != null)
		{
			// The confirm popup stays hidden until the delete button opens it as a child scene.
			popupRoot.gameObject.SetActive(false);
		}

		// DELETE BUTTON
		Transform deleteTransform = m_rootObj.transform.FindChild("LOWER_RIGHT/delete button");
		if (deleteTransform != null)
		{
			UIButton deleteButton = UILib.AddDefaultButton(deleteTransform, () =>
				{
					// Opens the popup only when at least one photo is checked, handing it
					// _OnDeletePhotos to run on confirm.
					if (SceneManager.Instance != null && m_delList != null && m_delList.Count > 0)
					{
						AlbumConfirmPopupScene.OnDeleteDeleg onDelete = _OnDeletePhotos;
						SceneManager.Instance.SetCurrentSceneChild<AlbumConfirmPopupScene>(popupRoot, onDelete);
					}
				});
			deleteButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

			// Trasforms
			Transform textTrans = deleteTransform.FindChild("text");
			Transform iconTrans = deleteTransform.FindChild("icon");

			// Components
			MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

			// Hover off restores the label and icon; hover over lowers both and hides the label.
			deleteButton.HoverOffDeleg = () =>
			{
				textTrans.localPosition = new Vector3(23f, 5.02002f, 0f);
				iconTrans.localPosition = new Vector3(-67.5f, 9.5f, 0f);
				textMesh.enabled = true;
			};

			deleteButton.HoverOverDeleg = () =>
			{
				textTrans.localPosition = new Vector3(23f, -3.48f, 0f);
				iconTrans.localPosition = new Vector3(-67.5f, -2.5f, 0f);
				textMesh.enabled = false;
			};

			m_deleteModeObj[0] = deleteTransform.gameObject;
		}

		// CANCEL BUTTON
		Transform cancelTransform = m_rootObj.transform.FindChild("LOWER_LEFT/cancel button");
		if (cancelTransform != null)
		{
			UIButton cancelButton = UILib.AddDefaultButton(cancelTransform, _EndDeleteMode);
			cancelButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

			// Trasforms
			Transform textTrans = cancelTransform.FindChild("text");

			// Components
			MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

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

			m_deleteModeObj[1] = cancelTransform.gameObject;
		}

		// TWITTER BUTTON
		Transform twitterTransform = m_rootObj.transform.FindChild("LOWER_LEFT/twitter button");
		if (twitterTransform != null)
		{
			UIButton twitterButton = UILib.AddDefaultButton(twitterTransform, _OnTwitterButtonPress);
			twitterButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.TwitterButtonPress));

			m_deleteModeObj[2] = twitterTransform.gameObject;
		}

		// FACEBOOK BUTTON
		Transform fbTransform = m_rootObj.transform.FindChild("LOWER_LEFT/fb button");
		if (fbTransform != null)
		{
			UIButton fbButton = UILib.AddDefaultButton(fbTransform, _OnFBButtonPress);
			fbButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.FBButtonPress));

			m_deleteModeObj[3] = fbTransform.gameObject;
		}

		Transform okRoot = m_rootObj.transform.FindChild("MIDDLE_CENTER/Popup");
		if (okRoot != null)
		{
			okRoot.gameObject.SetActive(false);
		}

		// Reset delete mode
		_EndDeleteMode();

		_PopulateImages();

		// Initialize Facebook/Twitter Delegate
		if (FacebookManager.Instance != null)
		{
			FacebookManager.Instance.SetFBDelegate(_FBCallback);
		}

		if (TwitterManager.Instance != null)
		{
			TwitterManager.Instance.SetTwitterCallback(_TwitterCallback);
		}

		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
	}

	protected override bool _HasInitializeScene()
	{
		// Any missing required object keeps the scene reported as uninitialised.
		if (UtilityLib.CheckIfOneIsNull(m_rootObj, m_imageObjs, m_buttonObjs, m_favIndices, m_pageTextMesh, m_trashRend, m_deleteModeObj))
			return false;

		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT); // just in case there's no transition

		return true;
	}
}
