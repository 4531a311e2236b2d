using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class Util
{
	/// <summary>
	/// A Graph API query for a user's picture that asks for the picture's URL rather than the image.
	/// </summary>
	public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
	{
		string query = "redirect=false";
		if (width != null)
			query += "&width=" + width;
		if (height != null)
			query += "&height=" + height;
		if (type != null)
			query += "&type=" + type;
		return "/" + facebookID + "/picture?" + query;
	}

	/// <summary>
	/// The URL in the reply to GetPictureURL's query: {"data":{"url":"..."}}.
	/// </summary>
	public static string DeserializePictureURLString(string response)
	{
		Dictionary<string, object> reply = Json.Deserialize(response) as Dictionary<string, object>;
		Dictionary<string, object> data = reply["data"] as Dictionary<string, object>;
		return data["url"] as string;
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
