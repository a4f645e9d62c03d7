// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient. The host names that the code
// names (platform.example) are mapped by a setting to a server on this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW {
		/// <summary>Host name -> "127.0.0.1:port"; a mapped host is asked over plain http on that address.</summary>
		public static Dictionary<string, string> hostMap = new Dictionary<string, string>();
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		Task<string> task;
		string failure;

		public WWW(string url, WWWForm form) {
			UriBuilder uri = new UriBuilder(url);
			string mapped;
			if(hostMap.TryGetValue(uri.Host, out mapped)) {
				uri.Scheme = "http";
				uri.Host = mapped.Split(':')[0];
				uri.Port = int.Parse(mapped.Split(':')[1]);
			}
			task = Fetch(uri.Uri, form);
		}

		async Task<string> Fetch(Uri uri, WWWForm form) {
			try {
				HttpResponseMessage response = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
				string body = await response.Content.ReadAsStringAsync();
				if(!response.IsSuccessStatusCode) failure = (int) response.StatusCode + " " + response.ReasonPhrase;
				return body;
			} catch(Exception e) {
				failure = e is HttpRequestException ? "couldn't connect to host" : e.Message;
				return null;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { task.Wait(); return failure; } }
		public string text { get { task.Wait(); return task.Result ?? ""; } }
	}
}
