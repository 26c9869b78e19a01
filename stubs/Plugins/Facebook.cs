// Stand-in for the Facebook SDK for Unity (5.x/6.x FB API): one local user signs in, nothing goes on the network.
using System.Collections.Generic;
using System.Text.Json;
using Facebook;
using UnityEngine;

/// <summary>
/// Answers the SDK's calls on the device with no network: Login signs one fixed local user in at
/// once, API serves only GET requests for that user or its picture, and Feed and AppRequest only
/// log and call back.
/// </summary>
public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
	public FBResult(string text, string error = null, Texture2D texture = null)
	{
		Text = text;
		Error = error;
		Texture = texture;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}

public sealed class FB : ScriptableObject
{
	// The application id; a setting of the player.
	public static string AppId = "local-app";

	// The one local user that Login signs in.
	private const string LocalUserId = "local-user";
	private static readonly Dictionary<string, object> LocalUser = new Dictionary<string, object> {
		{ "id", LocalUserId }, { "name", "Local User" }, { "first_name", "Local" }, { "last_name", "User" }
	};

	private static bool _initialized;
	private static int _posts;

	public static bool IsLoggedIn { get; private set; }

	public static string UserId
	{
		get { return IsLoggedIn ? LocalUserId : ""; }
	}

	/// <summary>
	/// onHideUnity and authResponse are ignored here.
	/// </summary>
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		_initialized = true;
		Debug.Log("FB.Init: app " + AppId);
		if (onInitComplete != null) onInitComplete();
	}

	/// <summary>
	/// No login dialog is shown and the scope is only logged; the callback gets a signed-in
	/// response at once.
	/// </summary>
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		if (!CheckInit("Login")) return;
		IsLoggedIn = true;
		Debug.Log("FB.Login: " + LocalUserId + " signed in locally (scope " + scope + ")");
		Answer(callback, AuthResponse());
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		Debug.Log("FB.Logout");
	}

	public static void GetAuthResponse(FacebookDelegate callback = null)
	{
		Answer(callback, AuthResponse());
	}

	// Answers "/me" or "/<user id>" (with "?fields=a,b") from the local user, and
	// "/<user>/picture" with a blank picture of the asked size.
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		if (callback == null) return;
		// The SDK answers from its own object, where Unity logs an exception of the callback and the caller goes on.
		FacebookDelegate reply = callback;
		callback = r => { try { reply(r); } catch (System.Exception e) { Engine.ReportException(e); } };
		string path = query;
		string args = "";
		int q = query.IndexOf('?');
		if (q >= 0)
		{
			path = query.Substring(0, q);
			args = query.Substring(q + 1);
		}
		string[] parts = path.Trim('/').Split('/');
		if (!IsLoggedIn)
		{
			callback(new FBResult("", Error("An active access token must be used to query information about the current user.")));
			return;
		}
		if (method != HttpMethod.GET || (parts[0] != "me" && parts[0] != LocalUserId) || parts.Length > 2 || (parts.Length == 2 && parts[1] != "picture"))
		{
			callback(new FBResult("", Error("Unsupported request: " + method + " " + query)));
			return;
		}
		Dictionary<string, string> arguments = new Dictionary<string, string>();
		foreach (string pair in args.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0) arguments[pair.Substring(0, eq)] = pair.Substring(eq + 1);
		}
		if (parts.Length == 2)
		{
			// A blank texture of the asked size comes back instead of the user's picture, 50 on a
			// side when width or height is missing or not a number.
			callback(new FBResult("", null, new Texture2D(Size(arguments, "width"), Size(arguments, "height"))));
			return;
		}
		Dictionary<string, object> answer = new Dictionary<string, object>();
		string fields;
		if (!arguments.TryGetValue("fields", out fields)) fields = "id,name";
		answer["id"] = LocalUserId;
		foreach (string field in TopLevelFields(fields))
		{
			if (LocalUser.ContainsKey(field)) answer[field] = LocalUser[field];
		}
		callback(new FBResult(JsonSerializer.Serialize(answer)));
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		if (!CheckInit("Feed")) return;
		_posts++;
		// Nothing is posted; the post id joins the user id and a count shared with AppRequest,
		// e.g. local-user_3.
		Debug.Log("FB.Feed would post to " + (toId == "" ? UserId : toId) + ": link " + link + ", name " + linkName + ", caption " + linkCaption
			+ ", description " + linkDescription + ", picture " + picture);
		Answer(callback, new Dictionary<string, object> { { "post_id", LocalUserId + "_" + _posts } });
	}

	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		if (!CheckInit("AppRequest")) return;
		_posts++;
		string[] recipients = to ?? new string[0];
		Debug.Log("FB.AppRequest would send \"" + title + "\": \"" + message + "\" to " + (recipients.Length == 0 ? "friends chosen in the dialog" : string.Join(",", recipients)));
		Answer(callback, new Dictionary<string, object> { { "request", _posts.ToString() }, { "to", recipients } });
	}

	private static bool CheckInit(string call)
	{
		if (!_initialized) Debug.LogError("FB." + call + " called before FB.Init");
		return _initialized;
	}

	private static Dictionary<string, object> AuthResponse()
	{
		if (!IsLoggedIn) return new Dictionary<string, object> { { "is_logged_in", false } };
		return new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", LocalUserId }, { "access_token", "local-token" } };
	}

	private static void Answer(FacebookDelegate callback, Dictionary<string, object> json)
	{
		if (callback != null) callback(new FBResult(JsonSerializer.Serialize(json)));
	}

	private static string Error(string message)
	{
		return JsonSerializer.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } });
	}

	private static int Size(Dictionary<string, string> arguments, string name)
	{
		string value;
		int size;
		return arguments.TryGetValue(name, out value) && int.TryParse(value, out size) ? size : 50;
	}

	// "id,likes.fields(name,id)" gives id and likes.
	private static List<string> TopLevelFields(string fields)
	{
		List<string> names = new List<string>();
		int depth = 0;
		string current = "";
		foreach (char c in fields + ",")
		{
			if (c == '(') depth++;
			if (c == ')') depth--;
			if (c == ',' && depth == 0)
			{
				int dot = current.IndexOf('.');
				names.Add(dot >= 0 ? current.Substring(0, dot) : current);
				current = "";
			}
			else current += c;
		}
		return names;
	}

	// Base of the platform loaders that hand the SDK its platform implementation.
	public abstract class CompiledFacebookLoader : MonoBehaviour
	{
		protected abstract IFacebook fb { get; }
	}
}

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IFacebook
	{
	}

	// The iOS platform object; this stand-in answers every call itself through FB.
	public class IOSFacebook : MonoBehaviour, IFacebook
	{
	}

	public static class FBComponentFactory
	{
		private static GameObject _object;

		public static T GetComponent<T>() where T : MonoBehaviour
		{
			if (_object == null)
			{
				_object = new GameObject("UnityFacebookSDKPlugin");
				Object.DontDestroyOnLoad(_object);
			}
			T component = _object.GetComponent<T>();
			return component != null ? component : _object.AddComponent<T>();
		}
	}
}
