// Stand-in for the studio's servers, on 127.0.0.1 only: serves the files of a folder (the asset
// bundles, the shop catalogue's version file and encrypted catalogue).
// Run: dotnet run --project stubs/Server -- [port] [folder]
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public sealed class StandInServer : IDisposable
{
	private readonly HttpListener _listener = new HttpListener();
	private readonly string _folder;

	public StandInServer(int port, string folder)
	{
		_folder = Path.GetFullPath(folder);
		_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		_listener.Start();
		Task.Run(Serve);
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
		string folder = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "www");
		using (new StandInServer(port, folder))
		{
			Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/ serving " + folder + "; Enter stops it.");
			Console.ReadLine();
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
		string path = Path.GetFullPath(Path.Combine(_folder, context.Request.Url.AbsolutePath.TrimStart('/')));
		if (!path.StartsWith(_folder) || !File.Exists(path))
		{
			context.Response.StatusCode = 404;
			return;
		}
		byte[] bytes = File.ReadAllBytes(path);
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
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
