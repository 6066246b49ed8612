// Stand-in for the Facebook SDK's sign-in and graph service: a plain replacement with only the
// members the game's scripts call. Init and Login succeed unless a test sets nextLoginError; API
// keeps each posted form under a new id and answers with that id. Each call prints a line.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook {
	public delegate void InitDelegate ();
	public delegate void HideUnityDelegate (bool isGameShown);
	public delegate void FacebookDelegate (FBResult result);

	public enum HttpMethod { GET, POST }

	public class FBResult {
		public string Text, Error;
	}

	public static class FB {
		public static bool IsInitialized, IsLoggedIn;
		public static string nextLoginError;
		public static readonly Dictionary<string, Dictionary<string, string>> posted = new Dictionary<string, Dictionary<string, string>> ();

		public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) {
			System.Console.WriteLine ("facebook: init");
			IsInitialized = true;
			onInitComplete ();
		}

		public static void Login (string scope, FacebookDelegate callback) {
			string error = nextLoginError;
			nextLoginError = null;
			IsLoggedIn = error == null;
			System.Console.WriteLine ("facebook: login " + (error ?? "ok"));
			callback (new FBResult { Text = "{}", Error = error });
		}

		public static void API (string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData) {
			string id = (posted.Count + 1).ToString ();
			posted [id] = formData;
			System.Console.WriteLine ("facebook: " + method + " " + query + " " + JsonConvert.SerializeObject (formData) + " -> id " + id);
			callback (new FBResult { Text = JsonConvert.SerializeObject (new { id }) });
		}
	}
}

namespace Facebook.MiniJSON {
	public static class Json {
		public static string Serialize (object obj) {
			return JsonConvert.SerializeObject (obj);
		}

		public static object Deserialize (string json) {
			return JsonConvert.DeserializeObject<Dictionary<string, object>> (json);
		}
	}
}
