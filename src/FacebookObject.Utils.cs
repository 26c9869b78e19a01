/*
 * Wraps the Facebook SDK calls for init, login, logout, feed posts and app requests behind one
 * scene-wide instance, which Awake registers. Most public actions set isProcessing before calling
 * the SDK, and the matching callback clears it, so callers can poll IsProcessing. After init finds
 * a session, or after login, a new FacebookUser is built and reports back through
 * onLoginCallbackEvent and onPictureCallbackEvent. Posting while logged out logs in first: the
 * pending post waits in onManualLoginEvent until OnFBLogin runs it. Subscribers must assign the
 * login and picture delegates before InitializeFB or LoginFB, because initializeFacebookUser
 * passes their current values.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using Facebook.MiniJSON;
using PluginObject.FacebookHelper;

public class FacebookObjectAdapter : MonoBehaviour {

	// Callbacks
	public delegate void OnLoginCallback(FacebookUser fbUser);
	/// <summary>
	/// Handed to each new FacebookUser when it is created, so a later assignment does not reach a
	/// user that already exists.
	/// </summary>
	public OnLoginCallback onLoginCallbackEvent;

	public delegate void OnPictureCallback(FacebookUser fbUser);
	public OnPictureCallback onPictureCallbackEvent;

	public delegate void OnManualLogin();
	public OnManualLogin onManualLoginEvent;

	public delegate void OnPostToWallSuccess();
	public OnPostToWallSuccess onPostToWallEvent;
	
	// Exposed variables for inspector
	[SerializeField]
	private string[]      permissions = new String[]{"email", "publish_actions", "user_likes"};
	[SerializeField]
	private string		  postToWallTitle = string.Empty;
	[SerializeField]
	private string		  postToWallPic = string.Empty;
	[SerializeField]
	private string		  postToWallLinkName = string.Empty;
	[SerializeField]
	private string		  inviteTitle = string.Empty;
	[SerializeField]
	private string		  inviteMessage = string.Empty;
	
	// Private variables
	private bool hasInit = false;
	/// <summary>
	/// Set to true by OnPostToWallComplete after a post that was not cancelled, and reset to false
	/// by InitializeFB.
	/// </summary>
	private bool postedOnWall = false;
	/// <summary>
	/// Exposed through IsProcessing, which is read and written from outside, and cleared by the SDK
	/// callbacks below.
	/// </summary>
	private bool isProcessing = false;
	private FacebookUser currentUser;
		
	// Properties
	public bool HasInit { get { return hasInit; } }
	public bool IsLoggedIn { get { return FB.IsLoggedIn; } }
	public bool IsProcessing { set { isProcessing = value; } get { return isProcessing; } }

	// Public API functions
	public void InitializeFB()
	{
		isProcessing = true;
		postedOnWall = false;
		// OnFBInitialized runs later, when the SDK finishes, and is the point where hasInit
		// becomes true.
		FB.Init(this.OnFBInitialized);
	}
	
	
	public void LoginFB()
	{
		isProcessing = true;
		StringBuilder sb = new StringBuilder();
		// Joins the permissions with commas and no trailing comma. For example,
		// {"email","publish_actions","user_likes"} becomes "email,publish_actions,user_likes", and
		// an empty array gives an empty string.
		for (int i = 0; i < permissions.Length; i++)
		{
			sb.Append( permissions[i] );
			if (i < (permissions.Length - 1)) sb.Append( ",");
		}
		string permission = sb.ToString();
		FB.Login(permission, this.OnFBLogin);
	}
	
	
	public void LogoutFB()
	{
		isProcessing = true;
		FB.Logout();
	}
	
	public void PostScoreToWall(int score, int level, int townID)
	{
		// The town name comes from Language.Get with the key "TOWN_" plus the id. For example,
		// townID 3 looks up "TOWN_3".
		string message = string.Empty;
		if (level == 7)//endless mode
			message = "I survived the Grave Maniac chase at " + Language.Get("TOWN_" + townID) + "! Beat my score of " + score;
		else
			message = ("I just scored " + score + " in level " + level + " of " + Language.Get("TOWN_" + townID));
		
		PostToWallWithMessage(message);
	}
	
	public void PostOldScoreToWall(int score, int level, int townID)
	{
		string message = ("Try beating my score of " + score + " in level " + level + " of " + Language.Get("TOWN_" + townID));
		
		PostToWallWithMessage(message);
	}
	
	public void PostGMAndroidToWall()
	{
		string message = "Play as Bonnie and Johnnie Loca as they save the world from the zombie pandemic.";
		PostToWallWithMessage(message);
	}
	
	public void PostToWallWithMessage(string message)
	{
		// The message overwrites the inspector value of postToWallTitle so that PostToWall can
		// read it, even when PostToWall runs only after a login round trip.
		postToWallTitle = message;
		if (IsLoggedIn)
			PostToWall();
		else
		{
			// After login, OnFBLogin calls this handler to post. It is replaced here and removed
			// again when PostToWall runs.
			onManualLoginEvent = new OnManualLogin(PostToWall);
			LoginFB();
		}
	}
	
	public void PostToWall()
	{
		onManualLoginEvent -= PostToWall;
		isProcessing = true;
		string pic_url = postToWallPic;
		// The link carries the app id and a challenge_brag value, which is the user id when logged
		// in and otherwise "guest". The remaining optional feed arguments are left empty.
		FB.Feed(FB.UserId, "https://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest"), postToWallLinkName/*My link parameter*/,
			postToWallTitle, string.Empty, pic_url, /*My picture parameter*/
			string.Empty, string.Empty, string.Empty, string.Empty, null, this.OnPostToWallComplete);
	}
	
	
	public void InviteFriends()
	{
		isProcessing = true;
		string title = inviteTitle;
		FacebookDelegate callbacky = new FacebookDelegate(this.OnAppRequestCallback);
		FB.AppRequest(inviteMessage, null, string.Empty, null, null, string.Empty, title, callbacky);
	}

	public void OnAppRequestCallback(FBResult result) {
		Debug.Log("OnAppRequestCallback " + result.Text);
		isProcessing = false;
		
		// isProcessing is cleared before parsing, so any result ends the processing state. Text
		// that is not a JSON object returns early after the log line.
		Dictionary<string, object> responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
		if (responseObject == null)
			return;
		object obj = 0;
		if (responseObject.TryGetValue("cancelled", out obj)) 
		{
			Debug.Log ("Request Cancelled");
		}
		else if (responseObject.TryGetValue("request", out obj)) 
		{
			Debug.Log ("Request Sent");
		}
	}

	// Accessor Properties
	public FacebookUser FbUser { get { return currentUser; } }
	
	// Callback Functions
	private void OnFBInitialized()
	{
		isProcessing = false;
		hasInit = true;
		
		// A session restored at startup builds the user without going through LoginFB.
		if (FB.IsLoggedIn)
		{
			Debug.Log("User " + FB.UserId + " is already logged in!");
			initializeFacebookUser();
		}
	}
	
	
	private void OnFBLogin(FBResult fbResult)
	{
		isProcessing = false;
		Debug.Log("OnFBLogin() fbResult - " + fbResult.Text);
		// fbResult is only logged. The user is built and any pending post handler runs whatever
		// the login result was.
		initializeFacebookUser();
		
		Debug.Log("User " + FB.UserId + " has logged in!");
		if (onManualLoginEvent != null)
			onManualLoginEvent();
	}
	
	public void OnPostToWallComplete(FBResult fbResult)
	{
		Debug.Log("OnPostToWallComplete() : " + fbResult.Text);
		isProcessing = false;
		
		Dictionary<string, object> responseObject = Json.Deserialize(fbResult.Text) as Dictionary<string, object>;
		if (responseObject == null)
			return;
		object obj = 0;
		// Any parsed response without "cancelled" counts as a successful post and fires
		// onPostToWallEvent.
		if (responseObject.TryGetValue("cancelled", out obj)) 
		{
			Debug.Log ("OnPostToWall Request Cancelled");
		}
		else  
		{
			Debug.Log ("OnPostToWall Request DONE");	
			postedOnWall = true;
			if (onPostToWallEvent != null)
				onPostToWallEvent();
		}
	}
	
	public void OnFeedRequestComplete(FBResult fbResult) {
		Debug.Log("OnFeedRequestComplete() - " + fbResult.Text);
	}
	
	// Singleton Implementation
	private static FacebookObjectAdapter instance = null;
	public static FacebookObjectAdapter Instance
	{
		get { return instance; }
	}	
	
	void Awake()
	{
		// Instance stays null until this Awake runs, and a later Awake on another object replaces
		// it.
		instance = this.GetComponent<FacebookObjectAdapter>();
	}
	
	// Helper functions
	private void initializeFacebookUser()
	{
		// Each call replaces currentUser with a fresh object and requests a 128 by 128 picture
		// with no type.
		currentUser = new FacebookUser();
		FacebookUser.PicDetails details = new FacebookUser.PicDetails()
		{
			width = 128,
			height = 128,
		};
		currentUser.API_GetInitialUserDetails("me", details, onLoginCallbackEvent, onPictureCallbackEvent);
	}
}
