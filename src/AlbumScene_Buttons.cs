/*
 * Handles every input of the album scene. Swipes and arrows page through four pages of five slots.
 * A first tap on a slot selects it, and a second tap toggles it as one of at most two favorites
 * saved through DataManager. The trash button flips delete mode, where slot checkboxes fill a list
 * of album-wide photo indices that survives page changes until the photos are deleted or the mode
 * is left. Sharing goes through TwitterManager and FacebookManager, whose callbacks drive the
 * login, upload and post steps and end in a success or error dialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Facebook.MiniJSON;

using PRIRORA.UI;

public partial class AlbumScene : Scene
{
	#region Controls
	private void _DetectSwipes(float dt)
	{
		if (TapHandler.TouchCount < 1)
			return;

		TapHandler.Touch t = TapHandler.GetTouch(0);
		if (t.phase == TouchPhase.Began)
		{
			m_startSwipePos = t.position.x;
		}
		else if (t.phase != TouchPhase.Canceled && m_startSwipePos != 0)
		{
			float swipeAmt = t.position.x - m_startSwipePos;
			// The drag must exceed a tenth of the screen width; on a 1080-pixel-wide screen that
			// is more than 108 pixels. A rightward drag goes to the previous page, a leftward one
			// to the next.
			if (Mathf.Abs(swipeAmt) > Screen.width * 0.1f)
			{
				if (swipeAmt > 0)
				{
					_OnPrevButtonPress();
				}
				else
				{
					_OnNextButtonPress();
				}

				// Cleared so that one long drag turns only one page until the next touch begins.
				m_startSwipePos = 0;
			}
		}
	}

	private void _UpdateShownFav()
	{
		if (m_imageObjs == null)
			return;

		// Each slot's album-wide index is compared against both favorite places, where -1 marks an
		// empty place.
		for (int i = 0; i < MAX_PHOTOS_PER_PAGE; i++)
		{
			int photoIndex = m_currentPageIndex * MAX_PHOTOS_PER_PAGE + i;
			m_imageObjs[i].SetFavoriteActive(photoIndex == m_favIndices[0] || photoIndex == m_favIndices[1]);
		}
	}

	private void _OnPhotoPress(int index)
	{
		if (m_imageObjs == null)
			return;

		// Turn this into a disfunctional button when it's on delete mode
		if (m_isInDelMode)
			return;

		// Toggle background
		if (m_selectedPhotoIndex != index)
		{
			if (m_selectedPhotoIndex != -1)
				m_imageObjs[m_selectedPhotoIndex].SetHighlightActive(false);

			m_selectedPhotoIndex = index;
			m_imageObjs[m_selectedPhotoIndex].SetHighlightActive(true);

			// Activate the social buttons
			if (m_deleteModeObj != null)
			{
				m_deleteModeObj[2].SetActive(true); // twitter
				m_deleteModeObj[3].SetActive(true); // fb
			}
		}
		else
		{
			int photoIndex = m_currentPageIndex * MAX_PHOTOS_PER_PAGE + index;

			if (m_favIndices != null && DataManager.Instance != null)
			{
				// If this is not a favorite yet, set this as favorite
				if (m_favIndices[0] != photoIndex && m_favIndices[1] != photoIndex)
				{
					if (m_favIndices[0] == -1)
						m_favIndices[0] = photoIndex;
					else if (m_favIndices[1] == -1)
						m_favIndices[1] = photoIndex;
					else // ignore the rest
						return;

					m_imageObjs[index].SetFavoriteActive(true);
				}
				else // delete from the favorites list
				{
					if (m_favIndices[0] == photoIndex)
						m_favIndices[0] = -1;
					else if (m_favIndices[1] == photoIndex)
						m_favIndices[1] = -1;

					m_imageObjs[index].SetFavoriteActive(false);
				}

				// save these new favorite indices
				DataManager.Instance.SetFavPhotos(m_charIndex, m_favIndices[0], m_favIndices[1]);
			}
		}
	}
	#endregion

	#region Delete Mode
	private void _OnTrashButtonPress()
	{
		if (m_isInDelMode)
			_EndDeleteMode();
		else
			_StartDeleteMode();
	}

	private void _StartDeleteMode()
	{
		if (m_imageObjs == null)
			return;

		if (m_trashRend != null)
			m_trashRend.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.DeleteButtonPress);

		// Slots keep their photos; ResetAll(false) hides the star, highlight and check mark, and
		// then the checkboxes are shown.
		m_isInDelMode = true;
		foreach (ImageUIObj imageObj in m_imageObjs)
		{
			imageObj.ResetAll(false);
			imageObj.SetButtonActive(true);
		}

		// Remove selected photo
		m_selectedPhotoIndex = -1;

		if (m_deleteModeObj != null)
		{
			for (int i = 0; i < m_deleteModeObj.Length; ++i)
				m_deleteModeObj[i].SetActive(i < 2); // activate delete/cancel buttons only
		}
	}

	private void _EndDeleteMode()
	{
		if (m_imageObjs == null)
			return;

		// Clear the delete list
		m_delList = new List<string>();

		if (m_trashRend != null)
			m_trashRend.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.DeleteButton);

		m_isInDelMode = false;
		foreach (ImageUIObj imageObj in m_imageObjs)
			imageObj.ResetAll(false);

		if (m_deleteModeObj != null)
		{
			for (int i = 0; i < m_deleteModeObj.Length; ++i)
				m_deleteModeObj[i].SetActive(false);
		}

		// Reloading the photos and stars after ResetAll brings the page up to date, which matters
		// after _OnDeletePhotos has rearranged the stored photos.
		_PopulateImages();

		// Re-assign favorite shown
		_UpdateShownFav();
	}

	private void _OnCheckButtonPress(int index, bool isChosen)
	{
		if (m_delList == null)
			return;

		// The list stores album-wide indices as strings, so checks made on other pages stay
		// recorded while paging.
		int photoIndex = m_currentPageIndex * MAX_PHOTOS_PER_PAGE + index;

		if (isChosen) // add to list if not in the list yet
		{
			if (!m_delList.Contains(photoIndex.ToString()))
				m_delList.Add(photoIndex.ToString());
		}
		else // remove from list if in list
		{
			if (m_delList.Contains(photoIndex.ToString()))
				m_delList.Remove(photoIndex.ToString());
		}
	}

	private void _OnDeletePhotos()
	{
		if (m_delList == null || DataManager.Instance == null)
			return;

		// Every listed photo is deleted before ArrangePhotos runs, so the indices still refer to
		// the numbering in place when they were checked.
		foreach (string str in m_delList)
		{
			int index = -1;

			// Convert to index
			Int32.TryParse(str, out index);

			// Delete photo
			DataManager.Instance.DeletePhoto(m_charIndex, index);
		}

		// Arrange photos
		DataManager.Instance.ArrangePhotos(m_charIndex);

		// Regain favorites
		m_favIndices = DataManager.Instance.GetFavPhotoIndices(m_charIndex);

		_EndDeleteMode();
	}
	#endregion

	#region Page Buttons
	private void _OnNextButtonPress()
	{
		// The page index stays within 0 to MAX_PAGES - 1; a press past either end does nothing.
		if (m_currentPageIndex >= MAX_PAGES - 1)
			return;

		++m_currentPageIndex;
		_UpdateScreen();
	}

	private void _OnPrevButtonPress()
	{
		if (m_currentPageIndex <= 0)
			return;

		--m_currentPageIndex;
		_UpdateScreen();
	}

	/// <summary>
	/// Redraws in this order: page label, photos, stars, then check marks taken from the delete
	/// list.
	/// </summary>
	private void _UpdateScreen()
	{
		_UpdatePageNumber(m_currentPageIndex + 1);
		_PopulateImages();

		_UpdateShownFav();
		_UpdateChosenImagesToDelete();
	}

	private void _UpdateChosenImagesToDelete()
	{
		for (int i = 0; i < MAX_PHOTOS_PER_PAGE; ++i)
		{
			int photoIndex = m_currentPageIndex * MAX_PHOTOS_PER_PAGE + i;
			m_imageObjs[i].SetCheckActive(m_delList.Contains(photoIndex.ToString()));
		}
	}

	private void _UpdatePageNumber(int newNumber)
	{
		if (m_pageTextMesh == null)
			return;

		// Page index 0 shows as "1/4".
		m_pageTextMesh.text = newNumber.ToString() + '/' + MAX_PAGES.ToString();
	}

	private void _OnBackButtonPress()
	{
		// UI input is switched off while the fade runs, and the scene exits only once the fade to
		// black completes.
		UIManager.IsActive = false;
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () =>
			{
				// Exit current scene
				if (SceneManager.Instance != null)
					SceneManager.Instance.ExitCurrentScene();
			});
	}
	#endregion

	#region Social Buttons
	private void _OnTwitterButtonPress()
	{
		// Needs a selected slot from 0 to 4.
		if (TwitterManager.Instance == null || m_selectedPhotoIndex < 0 || m_selectedPhotoIndex > 4)
			return;

		// Stored credentials are handed to TwitterManager first, so a user who logged in earlier
		// uploads straight away; otherwise authentication starts, which leads to the PIN dialog
		// through _TwitterCallback.
		if (DataManager.Instance != null)
			TwitterManager.Instance.LoadTwitterUserInfo(
				DataManager.Instance.Get(DataManager.DataID.TwitUserID).ToString(),
				DataManager.Instance.Get(DataManager.DataID.TwitScreenName).ToString(),
				DataManager.Instance.Get(DataManager.DataID.TwitToken).ToString(),
				DataManager.Instance.Get(DataManager.DataID.TwitTokenSecret).ToString());

		if (TwitterManager.Instance.HasTwitterUserInfo())
			TwitterManager.Instance.CallUploadMedia(DataManager.Instance.GetPhoto(m_charIndex, m_selectedPhotoIndex + m_currentPageIndex * MAX_PHOTOS_PER_PAGE));
		else
			TwitterManager.Instance.CallTwitterAuthentication();

		// Call loading screen
		TransitionAnimationManager.CreateLoadingScreen(callStay: false);
	}

	/// <summary>
	/// Receives the PIN typed into the Twitter login dialog and logs in with it; the result comes
	/// back as LOGIN_USING_PIN.
	/// </summary>
	private void _PopupResult(string result)
	{
		if (TwitterManager.Instance != null)
		{
			TwitterManager.Instance.CallTwitterLogin(result);
			TransitionAnimationManager.CreateLoadingScreen(callStay: false);
		}
	}

	private void _TwitterCallback(Twitter.TwitterCallbackType type, Twitter.TwitterCallbackState state, string message)
	{
		// A failed step of any type shows the same error dialog and ends the chain.
		if (state == Twitter.TwitterCallbackState.FAILED)
		{
			message = "Please check your internet connection and try again.";
			if (SceneManager.Instance != null)
				SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Error", message);

			Debug.LogError(message);
			return;
		}

		switch (type)
		{
			case Twitter.TwitterCallbackType.LOGIN_USING_PIN: // When Loading User Credentials
				{
					if (DataManager.Instance != null)
					{
						// Save user credentials
						DataManager.Instance.Save(DataManager.DataID.TwitUserID, TwitterManager.Instance.UserID);
						DataManager.Instance.Save(DataManager.DataID.TwitScreenName, TwitterManager.Instance.ScreenName);
						DataManager.Instance.Save(DataManager.DataID.TwitToken, TwitterManager.Instance.Token);
						DataManager.Instance.Save(DataManager.DataID.TwitTokenSecret, TwitterManager.Instance.TokenSecret);
					}

					TwitterManager.Instance.CallUploadMedia(DataManager.Instance.GetPhoto(m_charIndex, m_selectedPhotoIndex + m_currentPageIndex * MAX_PHOTOS_PER_PAGE));
					TransitionAnimationManager.CreateLoadingScreen(callStay: false);
				}
				break;
			case Twitter.TwitterCallbackType.SHOW_AUTH_POPUP:
				{
					if (SceneManager.Instance != null)
					{
						SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
							GenericScene.SetupType.TWITTER_LOGIN, "Login to Twitter", "Enter the PIN provided\nby Twitter below:",
							new GenericScene.ResultDeleg(_PopupResult));
					}
				}
				break;
			case Twitter.TwitterCallbackType.TWEET:
				{
					if (SceneManager.Instance != null)
						SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Success", "Tweet success!");
				}
				break;
			case Twitter.TwitterCallbackType.UPLOAD_MEDIA:
				{
					// Get Media ID
					var dict = Json.Deserialize(message) as Dictionary<string, object>;
					if (dict != null)
					{
						foreach (string key in dict.Keys)
						{
							if (key != null && key == "media_id_string")
							{
								Character c = CharacterManager.Instance.CharacterList[m_charIndex];
								TwitterManager.Instance.CallPostTweet(c.CharacterName + ", #NoticeMeSenpai! https://play.google.com/store/apps/details?id=com.solrario.NoticeMeSenpai", (string)dict[key]);
								break;
							}
						}
					}
				}
				break;
		}
	}

	private void _FBCallback(FBCallbackType type, FBCallbackState state, string message)
	{
		// Only SUCCESS continues; every other state shows the error dialog.
		if (state != FBCallbackState.SUCCESS)
		{
			message = "Please check your internet connection and try again.";

			if (SceneManager.Instance != null)
				SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Error", message);

			Debug.Log(message);
			return;
		}

		switch (type)
		{
			// A login started from the dialog in _OnFBButtonPress goes straight on to publishing
			// the selected photo.
			case FBCallbackType.LOGIN: // When Publishing
				FacebookManager.Instance.CallFBPublishWithScreenshot(DataManager.Instance.GetPhoto(m_charIndex, m_selectedPhotoIndex + m_currentPageIndex * MAX_PHOTOS_PER_PAGE));
				break;
			case FBCallbackType.PUBLISH_POST:
				{
					if (SceneManager.Instance != null)
						SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Success", "Photo posted!");
				}
				break;
		}
	}

	private void _OnFBButtonPress()
	{
		if (FacebookManager.Instance == null)
			return;

		// When not logged in, a dialog offers a login; its callback requests the permissions, and
		// the LOGIN callback then publishes.
		if (FB.IsInitialized && FB.IsLoggedIn)
		{
			FacebookManager.Instance.CallFBPublishWithScreenshot(DataManager.Instance.GetPhoto(m_charIndex, m_selectedPhotoIndex + m_currentPageIndex * MAX_PHOTOS_PER_PAGE));
			TransitionAnimationManager.CreateLoadingScreen(callStay: false);
		}
		else if (SceneManager.Instance != null)
		{
			SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.FACEBOOK_LOGIN, "Error", "You are not logged in to Facebook",
				new GenericScene.ResultDeleg((string dummy) => { FacebookManager.Instance.CallFBLogin("publish_actions, user_friends, email, public_profile", false); TransitionAnimationManager.CreateLoadingScreen(callStay: false); }));
		}
	}
	#endregion
}
