// Stand-in for the studio's servers, on 127.0.0.1 only: serves the files of a folder (the asset
// bundles, the shop catalogue's version file and encrypted catalogue), and answers the three
// get-more-games services (posted forms), encrypted with the build config's key.
// Run: dotnet run --project stubs/Server -- [port] [folder] [key]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class StandInServer : IDisposable
{
	private readonly HttpListener _listener = new HttpListener();
	private readonly string _folder;
	private readonly string _key;
	private readonly Dictionary<string, HashSet<string>> _playedGames = new Dictionary<string, HashSet<string>>();

	public StandInServer(int port, string folder, string key)
	{
		_folder = Path.GetFullPath(folder);
		_key = key;
		_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		_listener.Start();
		Task.Run(Serve);
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
		string folder = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "www");
		// The default is the shipped build config's valbezo.encryption.key.
		string key = args.Length > 2 ? args[2] : "cavemen-server-data";
		using (new StandInServer(port, folder, key))
		{
			Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/ serving " + folder + "; Enter stops it.");
			// Without a terminal (started in the background) it serves until it is stopped.
			if (Console.ReadLine() == null)
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}

	private async Task Serve()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await _listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			finally
			{
				context.Response.Close();
			}
		}
	}

	private void Answer(HttpListenerContext context)
	{
		if (context.Request.HttpMethod == "POST")
		{
			string answer = AnswerService(context.Request);
			if (answer == null)
				context.Response.StatusCode = 404;
			else
				Write(context, Encoding.UTF8.GetBytes(Encrypt(answer, _key)));
			return;
		}
		string path = Path.GetFullPath(Path.Combine(_folder, context.Request.Url.AbsolutePath.TrimStart('/')));
		if (!path.StartsWith(_folder) || !File.Exists(path))
		{
			context.Response.StatusCode = 404;
			return;
		}
		Write(context, File.ReadAllBytes(path));
	}

	private static void Write(HttpListenerContext context, byte[] bytes)
	{
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	/// <summary>The get-more-games services: the games of getmoregames.json less the asking one,
	/// the player's game recorded, the games the player has played.</summary>
	private string AnswerService(HttpListenerRequest request)
	{
		System.Collections.Specialized.NameValueCollection form;
		using (StreamReader reader = new StreamReader(request.InputStream))
			form = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
		string player = form["playerID"] ?? string.Empty;
		lock (_playedGames)
		{
			if (!_playedGames.ContainsKey(player))
				_playedGames[player] = new HashSet<string>();
			switch (request.Url.Segments.Last())
			{
				case "getmoregames":
					List<JsonElement> games = JsonDocument.Parse(File.ReadAllText(Path.Combine(_folder, "getmoregames.json"))).RootElement
						.GetProperty("games").EnumerateArray().Where(g => g.GetProperty("gameID").GetString() != form["gameID"]).ToList();
					return JsonSerializer.Serialize(new { games = games });
				case "updateplayergames":
					_playedGames[player].Add(form["gameID"]);
					return "Update Ok";
				case "getplayedgames":
					return JsonSerializer.Serialize(new { PlayedGames = _playedGames[player] });
				default:
					return null;
			}
		}
	}

	/// <summary>What the studio's servers send: the Base64 of the AES-CBC encryption of the UTF-8
	/// text, its IV first, under the SHA-256 of the key text (the build config's valbezo.encryption.key).</summary>
	public static string Encrypt(string text, string key)
	{
		using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
		{
			aes.Key = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(key));
			byte[] cipher = aes.EncryptCbc(System.Text.Encoding.UTF8.GetBytes(text), aes.IV);
			byte[] data = new byte[16 + cipher.Length];
			aes.IV.CopyTo(data, 0);
			cipher.CopyTo(data, 16);
			return Convert.ToBase64String(data);
		}
	}

	public void Dispose()
	{
		_listener.Close();
	}
}
