// Stands in for UnityEngine.WWW: file paths read from disk when first polled, http(s) fetched by HttpClient in the background.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly string url, cache;
		readonly Task<Tuple<byte[], string>> task;
		bool done;
		byte[] _bytes = new byte[0];
		string _error;
		AssetBundle bundle;
		Texture2D _texture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, headers, null) { }

		WWW(string url, byte[] postData, Hashtable headers, string cache)
		{
			this.url = url;
			this.cache = cache;
			if ((url.StartsWith("http://") || url.StartsWith("https://")) && !(cache != null && File.Exists(cache)))
				task = Fetch(url, postData, headers);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, null, Caching.enabled ? Caching.PathFor(url, version) : null); }

		static async Task<Tuple<byte[], string>> Fetch(string url, byte[] postData, Hashtable headers)
		{
			try
			{
				HttpRequestMessage m = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					m.Content = new ByteArrayContent(postData);
					m.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (DictionaryEntry h in headers)
						if (!m.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString()) && m.Content != null)
						{
							m.Content.Headers.Remove(h.Key.ToString());
							m.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
						}
				using (HttpResponseMessage r = await http.SendAsync(m).ConfigureAwait(false))
				{
					byte[] b = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					return Tuple.Create(b, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				return Tuple.Create(new byte[0], e.Message);
			}
		}

		void Poll()
		{
			// The servers are on this machine: a request is waited for (a while) when first polled, so runs do not
			// depend on the machine's speed.
			if (done || (task != null && !task.Wait(TimeSpan.FromSeconds(10))))
				return;
			done = true;
			if (task != null)
			{
				_bytes = task.Result.Item1;
				_error = task.Result.Item2;
			}
			else
			{
				string path = cache != null && File.Exists(cache) ? cache : url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
				if (!url.Contains("://") || url.StartsWith("file://"))
					path = Path.Combine(Path.GetDirectoryName(PlayerLoop.dataPath), path);
				if (File.Exists(path))
					_bytes = File.ReadAllBytes(path);
				else
					_error = "Couldn't open file " + path;
			}
			if (cache != null && _error == null && !File.Exists(cache))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(cache));
				File.WriteAllBytes(cache, _bytes);
			}
		}

		public bool isDone { get { Poll(); return done; } }
		/// <summary>
		/// Jumps from 0 to 1, where Unity reports progress as data arrives.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Poll(); return _error; } }
		public byte[] bytes { get { Poll(); return _bytes; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				// Parses the text as JSON, where Unity loads a built binary bundle.
				if (bundle == null && isDone && _error == null)
					bundle = AssetBundle.Parse(text);
				return bundle;
			}
		}

		/// <summary>
		/// Never decodes the bytes and gives one blank 1x1 texture per WWW, where Unity decodes PNG
		/// or JPG data.
		/// </summary>
		public Texture2D texture { get { return _texture ?? (_texture = new Texture2D(1, 1, TextureFormat.ARGB32, false)); } }

		/// <summary>
		/// Does nothing, whereas Unity's Dispose aborts a request still running and frees its data.
		/// </summary>
		public void Dispose() { }
	}
}
