/*
 * A FacebookUser fills itself from three Graph API requests started together by
 * API_GetInitialUserDetails: the names, the profile picture, and the user's likes. Each response
 * is handled by its own callback in whatever order it arrives. The name and picture callbacks
 * invoke the delegates passed in, while the likes callback only sets HasLikedPage. FacebookUtils
 * builds the picture path, and APIField builds a nested field-selection string such as
 * likes.fields(name,id) for the likes query.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace PluginObject.FacebookHelper
{
	public class FacebookUser
    {
		// Delegates
		public delegate void FacebookFriendQuery(FacebookUser fbUser);
		
		// Privates
		private FacebookObjectAdapter.OnLoginCallback loginCallback;
		private FacebookObjectAdapter.OnPictureCallback pictureCallback;
		/// <summary>
		/// Holds the id argument as passed, for example "me". The id field in the response is never
		/// copied here.
		/// </summary>
		private string id;
		private string firstName; 
		private string lastName;
		private Texture2D profilePic;
		private bool hasLikedPage;
		
		// Accessors
	    public string Id { get { return id; } }
	    public string FirstName { get { return firstName; } }
	    public string LastName { get { return lastName; } }
	    public Texture2D ProfilePic { get { return profilePic; } }
		public bool HasLikedPage{ get{ return hasLikedPage; } }
		
		/// <summary>
		/// Members left null are omitted from the picture URL.
		/// </summary>
		public struct PicDetails
		{
			public int? width;
			public int? height;
			public string type; /* small, normal, large*/
		}
		
		public FacebookUser ()
		{
		}
		
		// Main API functions
		// Initial user details are - id, first_name, last_name, picture
	    public void API_GetInitialUserDetails(string id, PicDetails details, FacebookObjectAdapter.OnLoginCallback loginCallback, FacebookObjectAdapter.OnPictureCallback pictureCallback)
	    {
			this.id = id;
			this.loginCallback = loginCallback;
			this.pictureCallback = pictureCallback;
			
			// Fields we want - id, first_name, last_name, picture
	        StringBuilder sb = new StringBuilder();
	        // With id "me", this gives "/me?fields=id,first_name,last_name".
	        sb.Append("/").Append(id).Append("?fields=id,first_name,last_name");
			
			string urlPath = FacebookUtils.GetPictureURL(id, details.width, details.height, details.type);
			
			// The requests are issued without waiting, so loginCallback may run before or after
			// pictureCallback and the likes check.
			FB.API(sb.ToString(), Facebook.HttpMethod.GET, this.InitialUserDetails);
			FB.API(urlPath, Facebook.HttpMethod.GET, this.ProfilePicUserDetails);
			
			// The root node has an empty name, so it prints only its children. The tree therefore
			// builds "/me?fields=likes.fields(name,id)".
			APIField fields = new APIField(string.Empty);
			// likes = LIKES where 'name' and 'id' are attributes
			APIField likes = fields.addAPIField("likes");
			likes.addAPIField("name");
			likes.addAPIField("id");
			
			FB.API("/me?fields=" + fields.ToString(), Facebook.HttpMethod.GET, this.LikeResults);
			
			
		}
		
		private void LikeResults(FBResult result)
		{
	        if (result.Error != null)
	        {
	            Debug.Log(result.Error);
	        }
			else
			{
				Debug.Log("LikeResults: " + result.Text);
				string bradetec_myfacepage_id = "211191410181";
				
				Dictionary<string, object> resultJson = Json.Deserialize(result.Text) as Dictionary<string, object>;
				object obj;
				// HasLikedPage stays false on an error, an empty answer or when "likes" or "data" is
				// absent. Only the likes in this response are scanned, and the loop stops at the first
				// matching id.
				if (resultJson != null && resultJson.TryGetValue("likes", out obj))
				{
					// The casts expect "likes" to be an object and "data" to be a list of objects,
					// which is how MiniJSON represents JSON objects and arrays.
					Dictionary<string, object> likesList = (Dictionary<string, object>) obj;
					if (likesList.TryGetValue("data", out obj))
					{
						List<object> allLikes = (List<object>)obj;
						for (int i = 0; i < allLikes.Count; i++)
						{
							Dictionary<string, object> anOwnedPage = (Dictionary<string, object>) allLikes[i];
							if (anOwnedPage.TryGetValue("id", out obj))
							{
								string idFound = (string)obj;
								if (idFound == bradetec_myfacepage_id)
								{
									hasLikedPage = true;
									break;
								}
							}
						}
					}
				}
			}
		}
		
		private void InitialUserDetails(FBResult fbResult)
		{
			Debug.Log(fbResult.Text);
			Dictionary<string, object> resultJson = Json.Deserialize(fbResult.Text) as Dictionary<string, object>;
			object obj;
			if (resultJson != null && resultJson.TryGetValue("first_name", out obj)) 
			  	firstName = (string) obj;
			if (resultJson != null && resultJson.TryGetValue("last_name", out obj)) 
			  	lastName = (string) obj;
			
			// Called even when the answer is empty or the name keys are missing. In that case the
			// names stay null.
			loginCallback(this);
		}
		
		private void ProfilePicUserDetails(FBResult fbResult)
		{
			// Takes whatever Texture the result carries, and Error is not checked before
			// pictureCallback runs.
			profilePic = fbResult.Texture;
			
			pictureCallback(this);
		}	
		
		public override string ToString()
		{
	        return string.Format("[FacebookUser] id: {0}, name: {1} {2}.", this.id, this.firstName, this.lastName);
		}	
	}
	
	// Helper functions
	internal static class FacebookUtils
	{
		public static string GetPictureURL (string facebookID, int? width = null, int? height = null, string type = null)
		{
			string url = string.Format("/{0}/picture", facebookID);
			
			// With width 128, height 128 and type null, parameters becomes "&width=128&height=128"
			// and the path for "me" becomes "/me/picture?g&width=128&height=128". With all three
			// null, the bare "/me/picture" is returned.
			string parameters = width != null ? "&width=" + width : string.Empty;
			parameters += height != null ? "&height=" + height : string.Empty;
			parameters += type != null ? "&type=" + type : string.Empty;
			
			if (parameters != string.Empty)
				url = url + "?g" + parameters;
			return url;
		}
	}
	
	public class APIField
	{
		private string name = string.Empty;
		/// <summary>
		/// A limit of 0 means no limit clause is printed, which is also what removeLimit restores.
		/// </summary>
		private int limit;
		private List<APIField> apis;
		
		public APIField(string name = "")
		{
			this.name = name;
			apis = new List<APIField>();
		}
		
		/// <summary>
		/// Returns the same node for chaining, unlike addAPIField, which returns the new child.
		/// </summary>
		public APIField addLimit(int limit)
		{
			this.limit = limit;
			return this;
		}
		public void removeLimit()
		{
			limit = 0;
		}
		
		/// <summary>
		/// Returns the child so the caller can nest further fields under it.
		/// </summary>
		public APIField addAPIField(string fieldName)
		{
			APIField anApi = new APIField(fieldName);
			apis.Add ( anApi );
			
			return anApi;
		}
		
		public void removeAPIField(int idx)
		{
			// An index outside the child list throws ArgumentOutOfRangeException.
			apis.RemoveAt(idx);
		}
		
		public override string ToString ()
		{
            StringBuilder sb = new StringBuilder();
			if (name != string.Empty)
			{
            	sb.Append(name);
			}
			if (limit != 0)
				sb.Append(".limit(").Append(limit.ToString()).Append(")");
			// Children are wrapped in .fields(...) only under a named node. For example, "likes"
			// with limit 5 and children name and id prints "likes.limit(5).fields(name,id)".
			if (apis.Count > 0)
			{
				if (name != string.Empty)
					sb.Append(".fields(");
				for (int i = 0; i < apis.Count; i++)
				{
					sb.Append (apis[i].ToString());
					if (i < apis.Count - 1) sb.Append(",");
				}
				if (name != string.Empty)
					sb.Append(")");
			}
			return sb.ToString();
		}
	}	
	
}
