/*
 * Builds the preset Facebook content the game sends: feed posts for FBPublisher, an app invite for
 * FBInviter, and gift-style requests for brags, mystery gifts and invite responses. Each factory
 * returns a fresh object filled with fixed text, so callers may overwrite fields without affecting
 * later calls. The *_DATA strings travel in a request's Data field and come back when requests are
 * read, where FBNotifier compares them with INVITE_DATA to separate invites from other requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBData
{
	public static readonly string CALLBACK_UNINITIALIZED_MANAGER = "FacebookManager Uninitialized";
	
	/// <summary>
	/// These tag strings are static but not readonly, so reassigning one changes what every later
	/// request carries and how incoming requests are sorted; requests already sent keep the tag
	/// they were sent with.
	/// </summary>
	public static string MYSTERY_GIFT_DATA = "Mystery Gift";
	public static string RESPONSE_DATA 	   = "Response";
	public static string INVITE_DATA 	   = "Invite";
	public static string BRAG_DATA 		   = "Brag";
	
	public static FBPost CreateSamplePost(string recipientID = "")
	{
		FBPost post = new FBPost();
		post.RecipientID = recipientID;
		post.LinkURL = "http://studio.example";
		post.LinkName = "This is the Link Name";
		post.LinkCaption = "This is the Link Caption";
		post.LinkDescription = "This is the Link Description";
		post.ImageURL = "http://studio.example/icecreamtower/promotion/Ice_cream_icon_1024x1024.png";
		post.MediaSource = string.Empty;
		post.ActionName = string.Empty;
		post.ActionLink = string.Empty;
		post.Reference = string.Empty;
		
		return post;
	}
	public static FBPost CreateHighScorePost(string score, string recipientID = "")
	{
		FBPost post = new FBPost();
		post.RecipientID = recipientID;
		post.LinkURL = "http://studio.example";
		// The score is appended exactly as given, with no formatting, so a score of "1200" gives a
		// link name ending in "Score: 1200".
		post.LinkName = "Ice Cream Stacks Score: " + score;
		post.LinkCaption = "This is the Link Caption";
		post.LinkDescription = "This is the Link Description";
		post.ImageURL = "http://studio.example/icecreamtower/promotion/Ice_cream_icon_1024x1024.png";
		post.MediaSource = string.Empty;
		post.ActionName = string.Empty;
		post.ActionLink = string.Empty;
		post.Reference = string.Empty;
		
		return post;
	}
	public static FBInvite CreateInvite()
	{
		FBInvite invite = new FBInvite();
		invite.Title = "Stack ice cream with me!";
		invite.Message = "Try out Ice Cream Tower, a fast-paced ice cream stacking game.";
		invite.Data = FBData.INVITE_DATA;
		return invite;
	}
	public static FBGift CreateBrag()
	{
		FBGift gift = new FBGift();
		gift.ObjectID = "YOUR_BRAG_OBJECT_ID";
		gift.Title = "Blah";
		gift.Message = "This is the Message";
		gift.Data = FBData.BRAG_DATA;
		return gift;
	}
	public static FBGift CreateBrag(string score)
	{
		FBGift gift = new FBGift();
		gift.ObjectID = "YOUR_BRAG_OBJECT_ID";
		gift.Title = "Can you beat me?";
		gift.Message = "I just got a score of " + score + " points!";
		gift.Data = FBData.BRAG_DATA;
		return gift;
	}
	public static FBGift CreateMysteryGift()
	{
		FBGift gift = new FBGift();
		gift.ObjectID = "YOUR_GIFT_OBJECT_ID";
		gift.Title = "Gift 4 u!";
		gift.Message = "Open the gift to receive coin boosts or coins!";
		gift.Data = FBData.MYSTERY_GIFT_DATA;
		return gift;
	}
	public static FBGift CreateResponse()
	{
		FBGift gift = new FBGift();
		gift.ObjectID = "YOUR_RESPONSE_OBJECT_ID";
		gift.Title = "Invite Accepted!";
		gift.Message = "Check the Invite page for possible rewards!";
		gift.Data = FBData.RESPONSE_DATA;
		return gift;
	}
}
