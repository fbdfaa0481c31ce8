/*
 * Picks the content of a named XML file from either a downloaded copy or a bundled resource, and
 * refreshes the downloaded copy from a server at most once a day. A refresh first fetches a small
 * version file. A changed positive version triggers a download of the full file, which is saved
 * together with its version only after the caller's check accepts the decrypted text. A negative
 * version marks the downloaded copy as unusable, so reads fall back to the resource. The next
 * refresh time lives in UserSettings, so the daily limit holds across sessions.
 */
using UnityEngine;
using System;
using System.IO;
using Valbezo.Game;

public class VersionedFileManager
{
	public VersionedFileManager(Func<string,bool> callbackIsOk, Func<bool> callbackDownloaded, string serverUrl, string fileNameIdentifier, string typeName)
	{
		// A GameObject carrying a CoroutineDownloader component is created for each manager.
		this._coroutineDownloaderGameObject = new GameObject("DistantDownloaderCoroutineForShop");
		this._coroutineDownloaderGameObject.AddComponent<CoroutineDownloader>();
		this._serverUrl = serverUrl;
		this._fileNameIdentifier = fileNameIdentifier;
		// With identifier "shop" and typeName "Items", the names become "shopItemsdownloaded.xml",
		// "shopItemsversion", the resource "shop/shopItems", and the setting "nextSaveTimeshop".
		this._saveFileName = fileNameIdentifier + typeName + "downloaded.xml";
		this._versionFileName = fileNameIdentifier + typeName + "version";
		this._rootXmlResourcePath = fileNameIdentifier + "/" + fileNameIdentifier + typeName;
		this._envValueName = "nextSaveTime" + fileNameIdentifier;
		this._callbackIsOk = callbackIsOk;
		this._callbackDownloaded = callbackDownloaded;
		this._localFolder = Application.persistentDataPath+"/";
		string nextDownloadTime;
		if (!UserSettings.Instance.GetStoredValue(EEnvDict.Shop, this._envValueName, out nextDownloadTime))
		{
			// "0" gives the earliest file time, so the first refresh always downloads.
			nextDownloadTime = "0";
		}
		// The stored value is a file-time number, and long.Parse throws if it is not numeric.
		this._nextDownloadDate = DateTime.FromFileTime(long.Parse(nextDownloadTime));
		// A negative local version read at startup disables the downloaded copy until a positive
		// version is saved.
		if (this.GetVersionFromLocalFile() < 0)
		{
			this._isVersionNegative = true;
		}
	}

	public void RefreshFileAndCheckForDownload()
	{
		DateTime now = DateTime.Now;
		// At most one download per day: the next allowed time is saved before the download starts,
		// so a failed download also waits a day.
		if (now > this._nextDownloadDate)
		{
			ValbezoDebug.Log("[VersionedFileManager] Refreshing " + this._fileNameIdentifier + " ! Downloading distant version : " + this._versionFileName);
			UserSettings.Instance.SetStoredValue(EEnvDict.Shop, this._envValueName, now.AddDays(1.0).ToFileTime().ToString());
			this._nextDownloadDate = now.AddDays(1.0);
			this.DownloadVersion();
		}
	}

	public string GetVersionedFileContent()
	{
		string result = null;
		// When the build variable is "true", the downloaded copy is bypassed entirely.
		if (BuildConfigVariables.Instance.ContainsVariable("com.valbezo.game.debug.DeactivateDistantShop") && BuildConfigVariables.Instance["com.valbezo.game.debug.DeactivateDistantShop"].Equals("true"))
		{
			result = this.GetRootFileContent();
		}
		else
		{
            if (!this._isVersionNegative)
			{
				result = this.GetDownloadedFileContent();
			}

			// A missing downloaded file, or a negative version, falls back to the bundled
			// resource.
			if (result == null)
			{
				result = this.GetRootFileContent();
			}
		}
		return result;
	}

	string GetDownloadedFileContent()
	{
		if (!File.Exists(_localFolder+_saveFileName))
			return null;
		
		ValbezoDebug.Log("[VersionedFileManager] GetVersionedFileContent() returned Downloaded file content : "+_localFolder+_saveFileName);
		
		// The file on disk is kept in the form the server sent and is decoded again on every read.
		return EncryptorDecryptor.Instance.DecryptAndBase64( File.ReadAllText (_localFolder+_saveFileName), null);
	}

	string GetRootFileContent()
	{
		ValbezoDebug.Log("[VersionedFileManager] GetVersionedFileContent() returned Root file content : "+_rootXmlResourcePath);
		
		UnityEngine.Object fromFile = Resources.Load (_rootXmlResourcePath);

		// A missing resource gives null.
		return (fromFile == null)? null : fromFile.ToString();
	}

	void DownloadVersionCallback(WWW downloadedVersion)
	{
		if(downloadedVersion.error != null)
		{
			ValbezoDebug.LogWarning("[VersionedFileManager] Error = "+downloadedVersion.error);
		}
		else
		{
			if(downloadedVersion.text != null)
			{
				int localVersion = GetVersionFromLocalFile();
				// 0 means "unknown", because a version that fails to parse is also turned into 0.
				int distantVersion = 0;
				
				try
				{
					distantVersion = ConvertStringToInt32(downloadedVersion.text);
				}
				catch(Exception e)
				{
					ValbezoDebug.LogWarning("[VersionedFileManager] Parsing Error : "+e);
				}

				// A version of 0, parsed or failed, changes nothing.
				if (distantVersion != 0)
				{
					if(localVersion != distantVersion)
					{
						if(distantVersion < 0)
						{
							// Only the version file is written; the stale downloaded file stays
							// but is no longer read.
							WriteInFile(downloadedVersion.text, _localFolder+_versionFileName);
							_isVersionNegative = true;
							_callbackDownloaded();
						}
						else
						{
							// The lambda carries the version text, so it is saved only if the full
							// file passes the check.
							DistantDownloader downloader = new DistantDownloader(file => DownloadFileCallback(file, downloadedVersion.text));
							downloader.Download(_serverUrl+_saveFileName);
						}
						
					}
					else
					{
						// Even with an unchanged version, a negative value sets the flag again and
						// notifies the caller.
						if(distantVersion < 0)
						{
							_isVersionNegative = true;
							_callbackDownloaded();
						}
					}
				}
			}
			else
			{
				ValbezoDebug.LogWarning("[VersionedFileManager] Empty Version File !");
			}
		}
	}

	void DownloadFileCallback(WWW downloadedFile, string version)
	{
		if(downloadedFile.error != null)
		{
			ValbezoDebug.LogWarning("[VersionedFileManager] Error = "+downloadedFile.error);
		}
		else
		{
			if(downloadedFile.text != null)
			{
				// The file and its version are only saved when the caller's check accepts the
				// decrypted text. A rejected file leaves the earlier copy and version in place.
				if(CheckDownloadedSave(downloadedFile.text))
				{
					ValbezoDebug.Log("[VersionedFileManager] New Downloaded File OK");

					WriteInFile(downloadedFile.text, _localFolder+_saveFileName);
					WriteInFile(version, _localFolder+_versionFileName);
					_isVersionNegative = false;
					
					// The callback's bool result is not used.
					_callbackDownloaded();
				}
			}
		}
	}
	
	int GetVersionFromLocalFile()			// 0 = local file non existent or unreadable
	{
		string contentLocalVersionFile = null;
		
		if(File.Exists(_localFolder+_versionFileName))
			contentLocalVersionFile = File.ReadAllText (_localFolder+_versionFileName);
		else
			return 0;
		
		int localVersion = 0;
		
		try
		{
			localVersion = ConvertStringToInt32(contentLocalVersionFile);
		}
		catch(Exception e)
		{
			ValbezoDebug.LogWarning("[VersionedFileManager] Parsing Error : "+e);
			// Parse failures are already turned into 0 by ConvertStringToInt32, so callers mostly
			// see 0 rather than this catch.
			return 0;
		}
		
		return localVersion;
	}
	
	int ConvertStringToInt32(string intAsString)
	{
		try
		{
			// Convert.ToInt32 accepts surrounding whitespace. Text like "3.5" or an overflowing
			// number throws and is caught below.
			return Convert.ToInt32(intAsString);
		}
		catch(Exception)
		{
			ValbezoDebug.LogWarning("[VersionedFileManager] Parsing Error ! Trying to parse = "+intAsString);
			
			return 0;
		}
	}
	
	void DownloadVersion()
	{
		DistantDownloader downloader = new DistantDownloader(DownloadVersionCallback);
		// The version file is fetched from the server URL joined directly with the local version
		// file name.
		downloader.Download(_serverUrl+_versionFileName);
	}
	
	void WriteInFile(string dataToSave, string filePath)
	{
		// StreamWriter replaces any existing file content at this path.
		StreamWriter streamWriter = new StreamWriter(filePath);
		
		ValbezoDebug.Log("[VersionedFileManager] Flush ok in "+filePath);

		streamWriter.Write(dataToSave);
		streamWriter.Close();
	}
	
	bool CheckDownloadedSave(string downloadedSave)
	{
		// Decryption uses the same call as GetDownloadedFileContent, so the caller checks the same
		// text that later reads return.
		string unencrypted = EncryptorDecryptor.Instance.DecryptAndBase64(downloadedSave, null);
		
		return _callbackIsOk(unencrypted);
	}
	
	string 	_serverUrl;
	string 	_saveFileName;
	string	_versionFileName;
	string	_rootXmlResourcePath;
	string 	_fileNameIdentifier;
	string	_envValueName;
	string	_localFolder;
	
	DateTime 		_nextDownloadDate;
	
	GameObject 	_coroutineDownloaderGameObject;
	
	bool		_isVersionNegative;
	
	Func<string, bool> 	_callbackIsOk;
	Func<bool> 	_callbackDownloaded;
}
