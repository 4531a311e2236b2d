// Stand-in for the Facebook SDK for Unity: the user comes from HAM_FB_USER ("id,name"), Graph answers are made here
// and, as the SDK's, reach their callback on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public delegate void FacebookDelegate(FBResult result);

public class FBResult {
	public string Text;
	public string Error;

	public FBResult(string text, string error = null) {
		Text = text;
		Error = error;
	}
}

public static class FB {
	static string userName = "";
	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	// A blank 1x1 transparent PNG, written as every user's profile picture.
	static readonly byte[] blankPng = {
		0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
		0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
		0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x60, 0x00, 0x02, 0x00,
		0x00, 0x05, 0x00, 0x01, 0xE9, 0xFA, 0xDC, 0xD8, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
		0xAE, 0x42, 0x60, 0x82 };

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";

	/// <summary>
	/// The scope is ignored and no dialog appears: sign-in depends only on HAM_FB_USER, whereas the
	/// SDK shows the Facebook login dialog asking for those permissions.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback) {
		string user = Environment.GetEnvironmentVariable("HAM_FB_USER") ?? "";
		int comma = user.IndexOf(',');
		string id = (comma < 0 ? user : user.Substring(0, comma)).Trim();
		FBResult result;
		if (id == "") {
			result = new FBResult(null, "Sign-in failed: HAM_FB_USER is not set.");
			Console.Error.WriteLine("[facebook] login failed: HAM_FB_USER is not set");
		} else {
			IsLoggedIn = true;
			UserId = id;
			userName = comma < 0 ? id : user.Substring(comma + 1).Trim();
			result = new FBResult(ToJson(new { user_id = id, access_token = "stand-in-token-" + id }));
			Console.Error.WriteLine("[facebook] login " + id);
		}
		if (callback != null) UnityEngine.Engine.callbacks.Add(() => callback(result));
	}

	public static void Logout() {
		IsLoggedIn = false;
		UserId = "";
		userName = "";
		Console.Error.WriteLine("[facebook] logout");
	}

	/// <summary>
	/// formData is ignored and no request leaves the process, so only the queries Answer knows get
	/// a result, whereas the SDK sends every query to the Graph API.
	/// </summary>
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null) {
		FBResult result = Answer(query ?? "", method);
		Console.Error.WriteLine("[facebook] api " + method + " " + query + (result.Error == null ? "" : " failed: " + result.Error));
		if (callback != null) UnityEngine.Engine.callbacks.Add(() => callback(result));
	}

	/// <summary>
	/// No request dialog opens and no friends are picked, so the result's to list is always empty,
	/// whereas the SDK shows a dialog for choosing recipients.
	/// </summary>
	public static void AppRequest(string message, string title = "", FacebookDelegate callback = null) {
		FBResult result;
		if (IsLoggedIn) {
			result = new FBResult(ToJson(new { request = DateTime.UtcNow.Ticks.ToString(), to = new string[0] }));
			Console.Error.WriteLine("[facebook] app request sent: " + message);
		} else {
			result = new FBResult(null, "Not signed in.");
			Console.Error.WriteLine("[facebook] app request failed: not signed in");
		}
		if (callback != null) UnityEngine.Engine.callbacks.Add(() => callback(result));
	}

	// Knows /me and /{id}/picture (any query string); everything else is refused.
	static FBResult Answer(string query, Facebook.HttpMethod method) {
		int mark = query.IndexOf('?');
		string[] path = (mark < 0 ? query : query.Substring(0, mark)).Trim('/').Split('/');
		bool me = path[0] == "me";
		bool picture = path.Length == 2 && path[1] == "picture";
		if (method != Facebook.HttpMethod.GET || !(picture || (me && path.Length == 1))) return new FBResult(null, "unsupported query");
		if (me && !IsLoggedIn) return new FBResult(null, "Not signed in.");
		string id = me ? UserId : path[0];
		if (picture && !IsPlainId(id)) return new FBResult(null, "unsupported query");
		if (!picture) return new FBResult(ToJson(new { id = id, name = userName, first_name = userName.Split(' ')[0] }));
		string folder = Path.Combine(Path.GetTempPath(), "ham-fb-pictures");
		string file = Path.Combine(folder, id + ".png");
		if (!File.Exists(file)) {
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(file, blankPng);
		}
		return new FBResult(ToJson(new { data = new { url = new Uri(file).AbsoluteUri, is_silhouette = false } }));
	}

	// The id becomes a file name, so only letters, digits, '_' and '-' are taken.
	static bool IsPlainId(string id) {
		if (id == "") return false;
		foreach (char c in id)
			if (!char.IsLetterOrDigit(c) && c != '_' && c != '-') return false;
		return true;
	}

	static string ToJson(object value) { return JsonSerializer.Serialize(value, jsonOptions); }
}

namespace Facebook {
	public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON {
	public static class Json {
		// Objects give Dictionary<string, object>, arrays List<object>, integers long, other numbers double.
		// Invalid JSON or null gives null.
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) return ToPlain(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object ToPlain(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToPlain(p.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToPlain(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long n;
				return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
