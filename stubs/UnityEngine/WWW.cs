// Stand-in for Unity's WWW: http(s) through HttpClient, file:// and jar:file://archive!/entry (an
// entry of a zip), each read in the background so progress and isDone move over frames.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : YieldInstruction, IDisposable
	{
		private static readonly HttpClient _http = new HttpClient();
		private volatile bool _done;
		private volatile float _progress;
		private byte[] _bytes;
		private string _error;
		private AssetBundle _assetBundle;

		public WWW(string url) : this(url, url, null, null) { }

		/// <summary>Posts the form to the url.</summary>
		public WWW(string url, WWWForm form) : this(url, url, new FormUrlEncodedContent(form._fields), null) { }

		private WWW(string url, string source, HttpContent form, string cacheFile)
		{
			this.url = url;
			Task.Run(() => Fetch(source, form, cacheFile));
		}

		public string url { get; private set; }
		public bool isDone { get { return _done; } }
		public float progress { get { return _progress; } }
		public string error { get { return _done ? _error : null; } }
		public string text { get { return _done && _bytes != null ? Encoding.UTF8.GetString(_bytes) : ""; } }
		/// <summary>As in Unity, a bundle that is loaded can't be loaded again (nothing unloads one here).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (_assetBundle == null && _done && _error == null)
				{
					if (AssetBundle.Loaded.Add(url))
						_assetBundle = new AssetBundle();
					else
						Debug.LogError("The AssetBundle '" + url + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				}
				return _assetBundle;
			}
		}

		internal override bool Ready { get { return _done; } }

		/// <summary>
		/// Empty in this stub, so the background fetch keeps running; Unity's Dispose aborts a
		/// download still in progress.
		/// </summary>
		public void Dispose() { }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string cached = Caching.PathOf(url, version);
			return File.Exists(cached) ? new WWW(url, "file://" + cached, null, null) : new WWW(url, url, null, cached);
		}

		private async Task Fetch(string source, HttpContent form, string cacheFile)
		{
			try
			{
				if (source.StartsWith("jar:file://"))
				{
					string[] parts = source.Substring("jar:file://".Length).Split('!');
					using (ZipArchive zip = ZipFile.OpenRead(parts[0]))
					using (MemoryStream memory = new MemoryStream())
					{
						ZipArchiveEntry entry = zip.GetEntry(parts[1].TrimStart('/'));
						if (entry == null)
							throw new FileNotFoundException("no entry " + parts[1] + " in " + parts[0]);
						entry.Open().CopyTo(memory);
						_bytes = memory.ToArray();
					}
				}
				else if (source.StartsWith("file://"))
					_bytes = File.ReadAllBytes(source.Substring("file://".Length));
				else
					await Download(form);
				if (cacheFile != null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
					File.WriteAllBytes(cacheFile, _bytes);
				}
			}
			catch (Exception e)
			{
				_error = e is HttpRequestException && ((HttpRequestException)e).StatusCode != null
					? (int)((HttpRequestException)e).StatusCode + " " + ((HttpRequestException)e).StatusCode
					: e.Message;
			}
			_progress = _error == null ? 1f : _progress;
			_done = true;
		}

		private async Task Download(HttpContent form)
		{
			using (HttpResponseMessage response = form == null
				? await _http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)
				: await _http.PostAsync(url, form))
			{
				response.EnsureSuccessStatusCode();
				long total = response.Content.Headers.ContentLength ?? 0;
				using (Stream stream = await response.Content.ReadAsStreamAsync())
				using (MemoryStream memory = new MemoryStream())
				{
					byte[] buffer = new byte[16384];
					int read;
					while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
					{
						memory.Write(buffer, 0, read);
						if (total > 0)
							_progress = Math.Min(0.99f, (float)memory.Length / total);
					}
					_bytes = memory.ToArray();
				}
			}
		}
	}

	// Stand-in for Unity's WWWForm: fields posted url-encoded.
	public sealed class WWWForm
	{
		internal readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> _fields = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			_fields.Add(new System.Collections.Generic.KeyValuePair<string, string>(fieldName, value));
		}
	}

	// Stand-in for Unity's Caching: what LoadFromCacheOrDownload got, in a folder keyed by url and version.
	public static class Caching
	{
		private static string Folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

		internal static string PathOf(string url, int version)
		{
			return Path.Combine(Folder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + "_" + version);
		}

		/// <summary>
		/// Fixed at true in this stub, since the cache folder needs no setup before use.
		/// </summary>
		public static bool ready { get { return true; } }

		public static bool IsVersionCached(string url, int version) { return File.Exists(PathOf(url, version)); }

		public static bool CleanCache()
		{
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
			// Always true in this stub; Unity's returns false when a cached bundle is in use.
			return true;
		}
	}

	// Stand-in for Unity's AssetBundle: no renderer, so the bundle's content (art) is never read.
	public sealed class AssetBundle : Object
	{
		/// <summary>The urls of the bundles loaded in this run.</summary>
		internal static readonly System.Collections.Generic.HashSet<string> Loaded = new System.Collections.Generic.HashSet<string>();
	}
}
