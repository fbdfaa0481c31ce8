/*
 * Runs the startup loading screen. It reads up to ten asset bundle entries from build config and
 * gives each bundle a driver that supplies its URL. It then downloads or loads each bundle through
 * the cache before loading the first game scene asynchronously. LoadBundle is the coroutine that
 * does the work, Update draws the progress bar from the live requests, and the popup handlers
 * start, retry or quit it. The loader UI survives the scene change and is destroyed only once both
 * the scene load and the game's own initialization have reported in, in whichever order they
 * arrive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valbezo;

	public class Loader : MonoBehaviour 
	{
	    [SerializeField]
	    private UISlider _loadingFilledSprite;
	    [SerializeField]
	    private GameObject _loadingAnimatedSprite;
	    [SerializeField]
	    private UILabel _loadingLabelPercent;
	    [SerializeField]
	    private UIPanel _retryOrAbortPopup;
		[SerializeField]
		private UILabel _retryOrAbortPopupLabel;
		[SerializeField]
		private UILabel _loadingLabelDesc;
        [SerializeField]
        private UIPanel _confirmDownloadPopup;
        [SerializeField]
        private UIButton _cancelButton;
        [SerializeField]
        private GameObject loaderNGUI;
        [SerializeField]
        private GameObject _UIRoot;
        

        /// <summary>
        /// Upper bound on the numbered bundle entries read in Awake; entries are numbered from 1 to
        /// MAX_BUNDLES.
        /// </summary>
        private const int MAX_BUNDLES = 10;
        /// <summary>
        /// Total size shown in the download label, read from build config with a default of 50; it
        /// only feeds that text, never the bar value.
        /// </summary>
        private float _bundlesTotalSize;

        private UnityEngine.AsyncOperation _loadingLevel;

        /// <summary>
        /// Per-bundle state: _info comes from _driver, _download is the live request that Update
        /// polls, and _assetBundle is set once the bundle is loaded, which lets a rerun of
        /// LoadBundle skip it.
        /// </summary>
        private class AssetBundleData
        {
            public string _name;
            public float _weight;
            public int _version;
            public AssetBundleInfo _info;
            public ILoaderDriver _driver;
            public WWW _download;
            public AssetBundle _assetBundle;
        };
				
		List<AssetBundleData> _bundles = new List<AssetBundleData>();

        /// <summary>
        /// The bundle LoadBundle is working on; after a failure it is the one whose driver
        /// OnRetryClick asks to retry.
        /// </summary>
        AssetBundleData _lastAssetBundle;

		/// <summary>
		/// Share of the local progress bar kept for the scene load; the bundles fill the other 0.8.
		/// </summary>
		float _sceneProgressWeight = 0.2f;

        /// <summary>
        /// True while LoadBundle is running; OnRetryClick then only hides the popup instead of
        /// asking a driver to retry.
        /// </summary>
        bool _cachingAssetBundle = false;

        /// <summary>
        /// Set in Awake when any distant bundle is not yet cached at its version; it gates the
        /// download confirmation and switches Update to the size-based label.
        /// </summary>
        bool _isAssetBundleDistant = false;

		/// <summary>
		/// When true, LoadBundle skips every bundle and goes straight to the scene load.
		/// </summary>
		bool _dontLoadAssetBundles = true;

        bool _isLoadingLevelASyncDone = false;
        bool _isValbezoGameInitializationDone = false;
		/// <summary>
		/// Called from outside when game initialization finishes; it may arrive before or after the
		/// scene load, so both paths end in ShouldDestroy.
		/// </summary>
		public void ValbezoGameInitIsDone()
		{
			ValbezoDebug.Log("[Loader] ValbezoGameInitIsDone!");
			_isValbezoGameInitializationDone = true;

			ShouldDestroy();
		}

		/// <summary>
		/// Destroys the loader UI only when both flags are set; otherwise it just logs which one is
		/// still pending, so calling it early changes nothing.
		/// </summary>
		private void ShouldDestroy()
		{
			if(_isLoadingLevelASyncDone && _isValbezoGameInitializationDone)
			{
				ValbezoDebug.Log("[Loader] ValbezoGame has been initialized and level loaded! Destroying myself");
				Destroy(loaderNGUI);
			}else if(!_isLoadingLevelASyncDone)
			{
				ValbezoDebug.Log("[Loader] Still waiting for loadLevelASyncDone");
			}
			else if(!_isValbezoGameInitializationDone)
			{

				ValbezoDebug.Log("[Loader] Still waiting for valbezoGame initialization done");
			}
		}

		void Awake ()
		{
			// Keeps the loader UI alive across the scene load started in LoadBundle, so progress
			// keeps drawing until ShouldDestroy removes it.
			DontDestroyOnLoad(loaderNGUI);

			NavigationManager.SetActiveState(_retryOrAbortPopup.transform, false);
						
            _dontLoadAssetBundles = BuildConfigVariables.Instance.GetVariableAsBool("com.valbezo.game.debug.dontLoadAssetBundle");
            _bundlesTotalSize = BuildConfigVariables.Instance.GetVariableAsFloat ("valbezo.authoring.asset.bundle.size", 50f);

            // System to download distant asset bundle but also to allow a build to get several assets bundles (Android Case)
            for (int i=1; i <= MAX_BUNDLES; ++i)
            {
                // Name and location come from keys suffixed with the index, and the loop stops at
                // the first index with no location, so entries must be numbered without gaps:
                // entries 1, 2 and 4 would load only 1 and 2.
                AssetBundleData bundle = new AssetBundleData();
                bundle._name = BuildConfigVariables.Instance.GetVariable ("valbezo.authoring.asset.bundle.name." + i);
                string location = BuildConfigVariables.Instance.GetVariable ("valbezo.authoring.asset.bundle.location." + i);
                if (string.IsNullOrEmpty(location)){
                    break;
                }
				
                bundle._weight = BuildConfigVariables.Instance.GetVariableAsFloat ("valbezo.authoring.asset.bundle.weight." + i, 1f);
                // The version is read from one unsuffixed key, so every bundle gets the same
                // version.
                bundle._version = BuildConfigVariables.Instance.GetVariableAsInteger ("valbezo.authoring.asset.bundle.version", 1);

                ValbezoDebug.Log ("[Downloader] Asset bundle: " + bundle._name + ", location: " + location + ", weight=" + bundle._weight);
                // The location string picks the driver; any value other than apk, ama or
                // googleplay falls back to LoaderDefault.
                if (location == "apk"){
                    bundle._driver = new LoaderApkReader ();
                } else if (location == "ama") {
                    bundle._driver = new LoaderAma ();
                } else if (location == "googleplay") {
                    bundle._driver = new LoaderGooglePlay ();
                } else {
                    bundle._driver = new LoaderDefault ();
                }
                bundle._info = bundle._driver.GetAssetBundleInfo (bundle._name, bundle._version);

                // A distant bundle already cached at this version does not count, so a launch
                // after a complete download skips the confirmation popup.
                if (bundle._info.isDistant && !Caching.IsVersionCached (bundle._info.sUrl, bundle._version)) {
                    _isAssetBundleDistant = true;
                }

                _bundles.Add (bundle);
            }

			_cancelButton.gameObject.SetActive( _isAssetBundleDistant );

			// With a download pending, loading waits for OnPopupYes; otherwise it starts at once.
			if(_isAssetBundleDistant)
			{
				NavigationManager.SetActiveState(_confirmDownloadPopup.transform, true);
				_loadingLabelDesc.GetComponent<UILabelValbezo>().KeyLoc = "Loader_FirstTime_Downloading_DORLATO";
			}else{
				NavigationManager.SetActiveState(_confirmDownloadPopup.transform, false);
				_loadingLabelDesc.GetComponent<UILabelValbezo>().KeyLoc = "Loader_FirstTime_Description";
				StartCoroutine (LoadBundle ());
			}
			
		}
		
		/// <summary>
		/// Loads the bundles in list order, stops at the first failure with the retry popup shown,
		/// and otherwise loads the scene named by valbezo.game.firstScene. OnPopupYes and
		/// OnRetryCompleted both start it, so it may run more than once.
		/// </summary>
		IEnumerator LoadBundle ()
		{
            _cachingAssetBundle = true;
            if (_loadingAnimatedSprite != null)
            {
                NavigationManager.SetActiveState(_loadingAnimatedSprite.transform, true);
            }

			// LoadFromCacheOrDownload needs the cache system ready, so the coroutine waits one
			// frame at a time until it is.
			while (!Caching.ready)
			{
				ValbezoDebug.Log("[Downloader] Caching is not ready yet. Waiting.");
                yield return null;
			}
			
			if (!_dontLoadAssetBundles)
			{
				foreach (AssetBundleData data in _bundles)
				{
					// A retry starts over: the bundles loaded before the failure stay loaded.
					if (data._assetBundle != null)
						continue;
					_lastAssetBundle = data;
					AssetBundleInfo info = data._info;
					ValbezoDebug.Log("[Downloader] Reading asset bundle from '" + info.sUrl + "', version=" + data._version);
					// Returns the cached copy when this URL and version are already cached;
					// otherwise it downloads and caches the bundle.
					data._download = WWW.LoadFromCacheOrDownload (info.sUrl, data._version);
					if (data._download != null)
                    {
						yield return data._download;
						ValbezoDebug.Log("[Downloader] LoaderFromCacheOrDownload completed.");
						// While this coroutine waited, Update may have disposed a failing request
						// and set _download to null; this check then leaves _assetBundle null, so
						// the failure branch below runs.
						if (data._download != null) {
							ValbezoDebug.Log("[Downloader] data._download != null");
							data._assetBundle = data._download.assetBundle;
						}
					}
					
					if(data._assetBundle == null)
					{
                        ValbezoDebug.LogError("Could not load the asset bundle!");
                        // The popup text depends on whether the failing bundle was a download or a
                        // local read.
                        if(data._info.isDistant)
                        {
                            _retryOrAbortPopupLabel.GetComponent<UILabelValbezo>().KeyLoc = "Loader_FirstTime_DownloadingError";
                        }else
                        {
                            _retryOrAbortPopupLabel.GetComponent<UILabelValbezo>().KeyLoc = "Loader_LoadingError";
                        }
                        NavigationManager.SetActiveState(_retryOrAbortPopup.transform, true);
                        if(_loadingAnimatedSprite != null)
                        {
                            NavigationManager.SetActiveState(_loadingAnimatedSprite.transform, false);
                        }
                        // Cleared before stopping, so OnRetryClick asks the driver to retry
                        // instead of only closing the popup.
                        _cachingAssetBundle = false;
                            
						yield break;
					}
                    ValbezoDebug.Log("[Downloader] Asset bundle loaded.");
				}
			}
			else
			{
				ValbezoDebug.Log("[Downloader] Asset bundle load has been disabled");
			}
			
            _loadingLabelDesc.GetComponent<UILabelValbezo>().KeyLoc = "Loader_Description";
            Destroy(_UIRoot.GetComponent<NavigationManager>());

            // Kept in _loadingLevel so Update can add the scene's progress to the local bar.
            _loadingLevel = Application.LoadLevelAsync(BuildConfigVariables.Instance.GetVariable("valbezo.game.firstScene"));
            yield return _loadingLevel;
            ValbezoDebug.Log("[Downloader] Level loaded");

            _cachingAssetBundle = false;
            _isLoadingLevelASyncDone = true;
            ShouldDestroy();

		}

		/// <summary>
		/// Accepting the download hides the confirmation and starts LoadBundle.
		/// </summary>
		void OnPopupYes()
		{
			NavigationManager.SetActiveState(_confirmDownloadPopup.transform, false);
			StartCoroutine (LoadBundle ());
		}

		void OnPopupNo()
		{
			Application.Quit();
		}

		/// <summary>
		/// Callback handed to a driver's Retry; it restarts LoadBundle, which skips bundles already
		/// loaded.
		/// </summary>
		void OnRetryCompleted ()
		{
			ValbezoDebug.Log ("Loader.OnRetryCompleted.");
			StartCoroutine (LoadBundle ());			
		}

		void OnAbortClick ()
		{
			Application.Quit ();
		}

		// The Google Play driver resumes its retried download when the application comes back.
		void OnApplicationPause(bool bPause)
		{
			if (_lastAssetBundle != null && _lastAssetBundle._driver is LoaderGooglePlay)
				((LoaderGooglePlay)_lastAssetBundle._driver).OnApplicationPause(bPause);
		}

		/// <summary>
		/// While a load is running, only the popup is hidden. Otherwise the failed bundle's driver
		/// decides: a driver returning true has arranged for OnRetryCompleted to run and the popup
		/// closes, while LoaderApkReader returns false and the popup stays, leaving only abort.
		/// </summary>
		void OnRetryClick ()
		{
            if (_cachingAssetBundle)
            {
                NavigationManager.SetActiveState(_retryOrAbortPopup.transform, false);
			}
            else if (_lastAssetBundle._driver.Retry (OnRetryCompleted))
            {
				NavigationManager.SetActiveState (_retryOrAbortPopup.transform, false);
			}
		}

        /// <summary>
        /// Recomputes the bar every frame from the live requests. A request reporting an error is
        /// logged, disposed and set to null, so it is counted once, and that null makes LoadBundle
        /// treat the bundle as failed. On a frame with an error the label text is left as it was.
        /// </summary>
        void Update ()
        {
			bool	downloadError = false;

			// -- Asset bundle(s) progress
            float progress = 0;

            if (_isAssetBundleDistant)
            {
                // for distant loading, we download all assets bundles without individual progress
                foreach (AssetBundleData data in _bundles)
                {
                    if (data._download != null)
                    {
                        if (data._download.error == null)
                        {
                            progress += data._download.progress;
                        }
                        else
                        {
                            ValbezoDebug.LogError("Downloader error: "+  data._download.error + ". WWW.isDone? " + data._download.isDone);

							downloadError = true;

                            data._download.Dispose();
                            data._download = null;
							
                        }
                    }
                }
                // Distant mode averages the raw progress of all bundles, and a bundle with no
                // request counts as 0. Example: two bundles at 0.5 and 1.0 give 0.75.
                progress /= _bundles.Count;

                _loadingFilledSprite.sliderValue = progress;
				if (!downloadError)
				{
					_loadingLabelPercent.GetComponent<UILabelValbezo>().KeyLoc = string.Empty;
					
					string localDORLATO = ValbezoLocManager.GetLocalisation("Loader_FirstTime_Downloading_Size_DORLATO");
					// Sizes are shown to one decimal: with progress 0.75 and a total of 50,
					// Current is round(375)/10 = 37.5 and Total is round(500)/10 = 50.
					localDORLATO = localDORLATO.Replace("@Current@", (Mathf.RoundToInt(progress * 10 * _bundlesTotalSize)/10D).ToString());
					localDORLATO = localDORLATO.Replace("@Total@", (Mathf.RoundToInt(_bundlesTotalSize * 10)/10D).ToString());
					
					_loadingLabelPercent.text = localDORLATO;					
				}
            }
            else 
            {
                // for local case, we use the weighted average of all assets bundles
                foreach (AssetBundleData data in _bundles)
                {
                    if (data._download != null)
                    {
                        if (data._download.error == null)
						{
                            progress += data._download.progress * data._weight;
		                }
		                else
		                {
                            ValbezoDebug.LogError("Downloader error: "+  data._download.error + ". WWW.isDone? " + data._download.isDone);
	                                
							downloadError = true;

		                    data._download.Dispose();
		                    data._download = null;
		                }
                    }
                }
            
                // Weighted bundle progress is scaled to 0.8 of the bar, and the scene load
                // supplies the rest. Example: one bundle of weight 1 fully loaded gives 0.8, and a
                // scene at 0.5 adds 0.1, so the label shows 90%. The bar reaches 1 only when the
                // weights sum to 1.
                progress *= (1f-_sceneProgressWeight);

            	// -- Level loading progress
	            if (_loadingLevel != null){
					progress += _loadingLevel.progress * _sceneProgressWeight;
				}

                int iPercent = Mathf.RoundToInt(progress * 100);
                _loadingFilledSprite.sliderValue = progress;
				if (!downloadError)
				{
					_loadingLabelPercent.GetComponent<UILabelValbezo>().KeyLoc = string.Empty;
					_loadingLabelPercent.text = iPercent + "%";					
				}
            			            
            }                   
        }        
    }
