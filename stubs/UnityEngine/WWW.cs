// Stand-in for Unity's API (UnityEngine): WWW and WWWForm. file:// reads files; http(s):// sends the real
// request with HttpClient. The settings UNITY_WWW_HTTP_REDIRECT and UNITY_WWW_HTTPS_REDIRECT (for example
// "127.0.0.1:5080" and "127.0.0.1:5443") send every host of that scheme to that address, keeping the path, and
// then accept the self-made certificate of the server stand-in.
// The request is made when the WWW is created, so isDone is true by the time the caller checks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<(string name, byte[] data, string fileName, string mime)> parts = new List<(string, byte[], string, string)>();
		readonly string boundary = Guid.NewGuid().ToString("N");
		/// <summary>As in Unity, a fresh copy each time (the form's Content-Type): what a caller adds to it is not sent.</summary>
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", ToContent().Headers.ContentType.ToString() } }; }
		}
		/// <summary>The encoded body, to send with headers through WWW(url, postData, headers).</summary>
		public byte[] data { get { return ToContent().ReadAsByteArrayAsync().GetAwaiter().GetResult(); } }

		public void AddField(string fieldName, string value) { parts.Add((fieldName, System.Text.Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			parts.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		internal HttpContent ToContent()
		{
			if (!parts.Any(p => p.fileName != null))
				return new FormUrlEncodedContent(parts.Select(p => new KeyValuePair<string, string>(p.name, System.Text.Encoding.UTF8.GetString(p.data))));
			var content = new MultipartFormDataContent(boundary);
			foreach (var p in parts)
			{
				var c = new ByteArrayContent(p.data);
				if (p.fileName == null) content.Add(c, p.name);
				else
				{
					c.Headers.ContentType = new MediaTypeHeaderValue(p.mime);
					content.Add(c, p.name, p.fileName);
				}
			}
			return content;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (m, cert, chain, errors) =>
				errors == System.Net.Security.SslPolicyErrors.None || !string.IsNullOrEmpty(Redirect("https"))
		}) { Timeout = TimeSpan.FromSeconds(30) };

		static string Redirect(string scheme) { return Environment.GetEnvironmentVariable("UNITY_WWW_" + scheme.ToUpperInvariant() + "_REDIRECT"); }

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get; private set; }
		/// <summary>No bundle format here: the bundle has no main asset.</summary>
		public AssetBundle assetBundle { get { return isDone && error == null ? new AssetBundle() : null; } }

		public WWW(string url) : this(url, (HttpContent)null, null) { }
		public WWW(string url, WWWForm form) : this(url, form?.ToContent(), form?.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData), headers) { }

		WWW(string url, HttpContent content, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else Send(content, headers);
			}
			catch (Exception ex)
			{
				error = ex is HttpRequestException h && h.StatusCode == null ? "Couldn't connect to host" : ex.Message;
			}
			isDone = true;
		}

		void Send(HttpContent content, Dictionary<string, string> headers)
		{
			var uri = new Uri(url);
			var redirect = Redirect(uri.Scheme);
			if (!string.IsNullOrEmpty(redirect))
			{
				var hostPort = redirect.Split(':');
				uri = new UriBuilder(uri) { Host = hostPort[0], Port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : uri.Port }.Uri;
			}
			var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
			if (headers != null)
				foreach (var h in headers)
					if (h.Key != "Content-Type") request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					else content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
			using (var response = client.Send(request))
			{
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}

		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
