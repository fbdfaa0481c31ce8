using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads one url on the CoroutineDownloader and calls back with the WWW when it is done.
/// </summary>
public class DistantDownloader
{
	private Action<WWW> _callback;

	public DistantDownloader(Action<WWW> callback)
	{
		_callback = callback;
	}

	public void Download(string url)
	{
		CoroutineDownloader.Instance.StartCoroutine(DownloadCoroutine(url));
	}

	private IEnumerator DownloadCoroutine(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		_callback(www);
	}
}
