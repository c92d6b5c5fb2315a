using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using JsonFx.Json;

public class AssetBundleManager
{

	internal const string QuippyLoadingTextStringIdFormat = "LOADING_QUIP{0:00}";
	internal const int QuippingLoadingTextStringCount = 73;

	private bool m_assetBundlesLoadedSuccessfully;
	private bool m_doneAttemptingToLoadAssetBundles;
	private bool m_onlineAssetBundlesLoadedSuccessfully;
	private AtlasCoordinator m_atlasCoordinator;
	private List<LoadedAssetBundle> m_loadedAssetBundles = new List<LoadedAssetBundle>();
	 
	public static bool IsInEditorAssetBundleIterationMode
	{
		get
		{
			string checkSvn = "and.live:65466";
			return (checkSvn == "<untracked>");
		}
	}
	
	public bool AssetBundlesLoadedSuccessfully
	{
		get { return m_assetBundlesLoadedSuccessfully; }
	}

	// status checker
	public bool DoneAttemptingToLoadAssetBundles
	{
		get { return m_doneAttemptingToLoadAssetBundles; }
	}
	
	// status checker
	public bool OnlineAssetBundlesLoadedSuccessfully
	{
		get { return m_onlineAssetBundlesLoadedSuccessfully; }
	}

	public void Invalidate()
	{
		{
			while (m_loadedAssetBundles.Any())
			{
				LoadedAssetBundle assetBundle = m_loadedAssetBundles.Last();
				foreach (UnityEngine.Object o in assetBundle.Assets)
				{
					UnityEngine.Object.DestroyImmediate(o, true);
				}
		
				m_loadedAssetBundles.Remove(m_loadedAssetBundles.Last());
			}
			
			m_loadedAssetBundles.Clear();
		}

		StoreContent.Instance.Unload();
		
		ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Unload();
		ResourceDefinitionDB<FrontendDisplay, FrontendDisplayDefinitionDB>.Unload();
		ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Unload();
		ResourceDefinitionDB<LootTableDefinition, LootTableDefinitionDB>.Unload();
		ResourceDefinitionDB<ConsumableDefinition, ConsumableDefinitionDB>.Unload();
		
		m_assetBundlesLoadedSuccessfully = false;
		m_doneAttemptingToLoadAssetBundles = false;
		m_onlineAssetBundlesLoadedSuccessfully = false;
		
	}
	
	// Lookup the definitions from asset bundles.
	private void InitializeLoadedAssetBundles(List <LoadedAssetBundle> loadedAssetBundles)
	{
		bool removeAssetsAfterInitialization = !IsInEditorAssetBundleIterationMode;
		ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Load();
		ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Load();
		ResourceDefinitionDB<FrontendDisplay, FrontendDisplayDefinitionDB>.Load();
		ResourceDefinitionDB<LootTableDefinition, LootTableDefinitionDB>.Load();
		ResourceDefinitionDB<ConsumableDefinition, ConsumableDefinitionDB>.Load();
		ResourceDefinitionDB<BaseTile, TileDB>.Load();
		
		for (int index = 0; index < loadedAssetBundles.Count; ++index)
		{
			LoadedAssetBundle loadedBundle = loadedAssetBundles[index];
			switch (loadedBundle.Definition.m_contentType)
			{
				case AssetBundleDefinition.ContentType.Avatar:
					InitializeBundleManifest (loadedBundle);
					break;
				case AssetBundleDefinition.ContentType.Deck:
					InitializeBundleManifest (loadedBundle);
					break;
				case AssetBundleDefinition.ContentType.Shared:
					InitializeBundleManifest(loadedBundle);
					break;
				case AssetBundleDefinition.ContentType.DeckExpansion:
					InitializeDeckExpansionBundle(loadedBundle);
					break;
				case AssetBundleDefinition.ContentType.Localization:
					InitializeLocalizationAssetBundle(loadedBundle);
					break;
				case AssetBundleDefinition.ContentType.StoreContent:
					InitializeStoreContentAssetBundle(loadedBundle);
					break;
				default:
					break;
			}
			if (removeAssetsAfterInitialization)
			{
				// Remove the assets from memory.
				loadedBundle.Bundle.Unload(false);
			}
		}
	}
	
	private void InitializeBundleManifest(LoadedAssetBundle bundle)
	{
		AssetBundleManifest manifest = bundle.GetManifest ();
		if (manifest != null)
		{
			ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().Merge(manifest);
			ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().Merge(manifest.Decks);
			ResourceDefinitionDB<FrontendDisplay, FrontendDisplayDefinitionDB>.Instance().Merge(manifest.FrontendDisplays);
			LocalizationManager.Instance.Merge(manifest.LocalizedText);
			
			if (manifest.Atlases != null)
            {
				manifest.Atlases.Initialize();
			}
			
			if (manifest.ReferenceAtlases != null)
			{
				foreach (UIAtlas atlas in manifest.ReferenceAtlases)
				{
					if (atlas != null)
					{ 
						AtlasCoordinator.AtlasEntry entry = m_atlasCoordinator.Entries.FirstOrDefault(
																				coordinator => coordinator.ReferenceAtlas.gameObject.name == atlas.gameObject.name);
						if ((entry != null) && (entry.ReferenceAtlas != null))
						{
							atlas.replacement = (UIAtlas)entry.ReferenceAtlas;
						}
					}
				}
				
				foreach (UIFont referenceFont in manifest.ReferenceFonts)
				{
					if (referenceFont != null)
					{ 
						UIFont match = m_atlasCoordinator.Fonts.FirstOrDefault(font => font.gameObject.name == referenceFont.gameObject.name);
						if (match != null)
						{
							referenceFont.replacement = (UIFont)match;
						}
					}
				}
			}
		}
		else
		{
			Debug.LogWarning("No manifest found in bundle: " + bundle.Definition.m_name);
		}
	}
	
	private void InitializeDeckExpansionBundle(LoadedAssetBundle deckExpansionBundle)
	{
		InitializeBundleManifest(deckExpansionBundle);
		foreach (UnityEngine.Object expansionBundleObject in deckExpansionBundle.Assets)
		{
			GameObject expansionBundleGameObject = expansionBundleObject as GameObject;
			if (expansionBundleGameObject == null)
				continue;
			
			FactionExpansion expansionComponent = expansionBundleGameObject.GetComponent<FactionExpansion>();
			if (expansionComponent != null)
			{
				FactionInstance faction = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(expansionComponent.BaseDeck.ItemId);
				if (faction == null)
				{
					throw new Exception(string.Format("Faction expansion {0} cannot work without faction '{1}' loaded!", 
									expansionComponent.gameObject.name, expansionComponent.BaseDeck.ItemId));
				}
				faction.AddExpansion(expansionComponent);
			}
		}
	}

	private void InitializeLocalizationAssetBundle(LoadedAssetBundle bundle)
	{
		AssetBundleManifest manifest = bundle.GetManifest ();
		if (manifest != null)
		{
			LocalizationManager.Instance.Merge (manifest.LocalizedText);
		}
		else
		{
			Debug.LogWarning ("No manifest found in bundle: " + bundle.Definition.m_name);
		}
	}
	
	private void InitializeStoreContentAssetBundle(LoadedAssetBundle bundle)
	{
		AssetBundleManifest manifest = bundle.GetManifest ();
		if (null != manifest)
		{
			foreach (UnityEngine.Object o in bundle.Assets)
			{
				GameObject gameObject = o as GameObject;
				UITexture texture = (null != gameObject) ? gameObject.GetComponent<UITexture>() : null;
				if (null != texture)
				{
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
					StoreContent.Instance.AddStoreImage (gameObject);
				}
			}
		}
	}

	public static string GetAssetBundleLoadingString()
	{
		return LocalizationManager.Instance.GetRandomString(QuippyLoadingTextStringIdFormat, QuippingLoadingTextStringCount);
	}
	
	public void LoadAssetBundles(DownloadingPrompt downloadingPromptPrefab)
	{
		m_atlasCoordinator = Resources.Load("Atlases/AtlasCoordinator", typeof(AtlasCoordinator)) as AtlasCoordinator;
		m_atlasCoordinator.Initialize();
		
        if (IsInEditorAssetBundleIterationMode)
        {
			DebugAssetBundleLoadingSequence();	
		}
		else
		{
			CoroutineKeeper.Instance().StartCoroutine(AssetBundleLoadingSequence(downloadingPromptPrefab));
		}
	}

	public void DebugAssetBundleLoadingSequence()
	{
		SplashScreen splashScreen = UI.GetSplashScreen();
		AssetBundleDefinition[] assetBundleManifest = AssetBundleUtil.ReadManifest(AssetBundleUtil.Debug_CloudAssetBundleManifestPath);
		if (assetBundleManifest != null)
		{
			const float ChangeRandomDataInterval = 4f;
			float updateTimestamp = Time.time - (ChangeRandomDataInterval + 0.1f);
			
			foreach (AssetBundleDefinition definition in assetBundleManifest)
			{
				if ((Time.time > updateTimestamp + ChangeRandomDataInterval) && (splashScreen != null))
				{
					splashScreen.SetText(GetAssetBundleLoadingString());
					updateTimestamp = Time.time;
				}
				
				AssetBundleLoader loader = new AssetBundleLoader(definition, definition, definition);
				loader.LoadFromResources();
				if (loader.IsLoaded == true)
				{
					m_loadedAssetBundles.Add(new LoadedAssetBundle(loader.Definition, loader.LoadedBundle, loader.LoadedAssets));
				}
			}
			InitializeLoadedAssetBundles(m_loadedAssetBundles);
			m_assetBundlesLoadedSuccessfully = true;
			m_doneAttemptingToLoadAssetBundles = true;
			m_onlineAssetBundlesLoadedSuccessfully = true;
		}
		
		if (IsInEditorAssetBundleIterationMode)
		{
			m_assetBundlesLoadedSuccessfully = true;
			m_doneAttemptingToLoadAssetBundles = true;
			m_onlineAssetBundlesLoadedSuccessfully = true;
		}
		
	}
	
	// Loads all of the assets needed to play the game.
	private IEnumerator AssetBundleLoadingSequence(DownloadingPrompt downloadingPromptPrefab)
	{
		#region RETRIEVE Cloud-Hosted AssetBundle Manifest
#if DEBUG
		float startTime = Time.realtimeSinceStartup;
#endif
		List<AssetBundleDefinition> definitionList = null;
		{
			// Retrieve the list of asset bundles from the server
			definitionList = new List<AssetBundleDefinition>();
			if (OnlineDefines.Initialized == true)
			{
				yield return CoroutineKeeper.Instance().StartCoroutine(GetAssetBundleManifest(AssetBundleUtil.CloudAssetBundleManifestURI, definitionList));
			}
		}
#if DEBUG
		Debug.Log(string.Format("Retrieved cloud-hosted manifest in {0} seconds.", Time.realtimeSinceStartup - startTime));
#endif
		#endregion
		
		#region Build Cached AssetBundle Manifest
#if DEBUG
		startTime = Time.realtimeSinceStartup;
#endif
		List<AssetBundleDefinition> cachedManifest = new List<AssetBundleDefinition>();
		{
			// Load the cached asset bundle manifest
			yield return CoroutineKeeper.Instance().StartCoroutine(GetAssetBundleManifest(AssetBundleUtil.CachedAssetBundleManifestURI, cachedManifest));
		}
		List<AssetBundleDefinition> builtInManifest = new List<AssetBundleDefinition>();
		{
			// Load the built-in asset bundle manifest
			yield return CoroutineKeeper.Instance().StartCoroutine(GetAssetBundleManifest(AssetBundleUtil.BuiltInAssetBundleManifestURI, builtInManifest));
		}
#if DEBUG
		Debug.Log(string.Format("Built cached AssetBundleManifest in {0} seconds.", Time.realtimeSinceStartup - startTime));
#endif
		#endregion
		
		#region COMPARE cloud-hosted/"built-in" manifest definitions; Prompt to re-download if they differ.
		bool shouldDownload = false;
		List<AssetBundleLoader> loaderList = null;
		if (definitionList.Any())
		{
			foreach (AssetBundleDefinition cloudDefinition in definitionList)
			{
				AssetBundleDefinition foundCacheDefinition = cachedManifest.FirstOrDefault((AssetBundleDefinition definition) =>
				{
					return (definition.m_name == cloudDefinition.m_name);
				});
				if ((foundCacheDefinition == null) || (foundCacheDefinition.m_crc != cloudDefinition.m_crc))
				{
					shouldDownload = true;
					break;
				}
			}
#if DEBUG
			if (shouldDownload)
			{
				Debug.Log("Cloud-hosted and local AssetBundle manifest mismatch!");
			}
#endif
		}
		
		if (shouldDownload)
		{
			// User prompting if any of bundles are failing to download.
			// Give user the option to retry or quit.
			DownloadingPrompt downloadingPrompt = (DownloadingPrompt)UI.CreatePromptAndShow(downloadingPromptPrefab);
			downloadingPrompt.SetCancelButtonActive(true);
			int maxBundleNameLength = definitionList.Max((AssetBundleDefinition definition) =>
			{
				return definition.m_name.Length;
			});
			uint totalDownloadSizeInKB = (uint)(definitionList.Sum((AssetBundleDefinition definition) =>
			{
				return definition.m_sizeInBytes / 1024;
			}));
			downloadingPrompt.SetSubtitleText(string.Format("{1}KB total in {0} servings", definitionList.Count, totalDownloadSizeInKB));
			
			bool okToDownload = false;
			downloadingPrompt.SetOkButtonCallback(delegate()
			{
				downloadingPrompt.SetOkButtonActive(false);
				downloadingPrompt.SetCancelButtonActive(false);
				
				okToDownload = true;
				shouldDownload = true;
			});
			downloadingPrompt.SetCancelButtonCallback(delegate()
			{
				downloadingPrompt.SetOkButtonActive(false);
				downloadingPrompt.SetCancelButtonActive(false);
				
				shouldDownload = false;
			});
            
			Backend.BackendConnectionAvailableDelegate backendConnectionCallback = delegate(Backend.ServerType type)
			{
			};
			
			Backend.OnBackendConnectionAvailable += backendConnectionCallback;
			while ((okToDownload == false) && (shouldDownload == true))
			{
				yield return null;
			}
			Backend.OnBackendConnectionAvailable -= backendConnectionCallback;
			downloadingPrompt.Close();
		}
		
		#endregion
		
		#region CACHE any not-yet-cached AssetBundles
		loaderList = new List<AssetBundleLoader>();
		foreach (AssetBundleDefinition definition in definitionList)
		{
			AssetBundleLoader assetBundleLoader = new AssetBundleLoader(definition, definition, definition);
			loaderList.Add(assetBundleLoader);
		}
		
		if (shouldDownload == true)
		{
			foreach (AssetBundleLoader bundleLoader in loaderList.Where((AssetBundleLoader bundleLoader) =>
                                                                        {
                                                                                return (bundleLoader.IsCached == false);
                                                                         }))
			{
				CoroutineKeeper.Instance().StartCoroutine(bundleLoader.DownloadAssetBundle());
			}
		}
		
		foreach (var loader in loaderList.ToList())
		{
			bool haveDescriptionMatch = ((cachedManifest.Count > 0) && (cachedManifest.Exists((AssetBundleDefinition definition) =>
			                                                                                        {
			                                                                                            return (definition.m_name == loader.Definition.m_name);
			}) == true));
			bool haveBuiltInMatch = ((builtInManifest.Count > 0) && (builtInManifest.Exists((AssetBundleDefinition definition) =>
			                                                                                        {
			                                                                                            return (definition.m_name == loader.Definition.m_name);
			}) == true));
			if ((haveDescriptionMatch == true) || (haveBuiltInMatch == true) || (shouldDownload == true))
			{
				bool verifyHash = false;
				CoroutineKeeper.Instance().StartCoroutine(loader.LoadFromCache(verifyHash));
			}
			else
			{
				loaderList.Remove(loader);
			}
		}
		#endregion
		
		
		#region LOAD AssetBundles from cache
		SplashScreen splashScreen = UI.GetSplashScreen();
		float updateTimestamp = Time.time - 4.1f;
		bool isDoneLoading;
		do
		{
			if ((Time.time > updateTimestamp + 4f) && (splashScreen != null))
			{
				splashScreen.SetText(GetAssetBundleLoadingString());
				updateTimestamp = Time.time;
			}
			
			isDoneLoading = true;
			foreach (var b in loaderList)
			{
                if (b.IsLoaded == false)
                {
                    isDoneLoading = false;
                }
			}
			yield return null;
		}
		while (isDoneLoading == false);
		
		foreach (var loader in loaderList)
		{
			m_loadedAssetBundles.Add(new LoadedAssetBundle(loader.Definition, loader.LoadedBundle, loader.LoadedAssets));
		}
		#endregion
		
		#region CREATE Game objects and associated definition database references from loaded bundles
		InitializeLoadedAssetBundles(m_loadedAssetBundles);
		m_assetBundlesLoadedSuccessfully = true;
		m_doneAttemptingToLoadAssetBundles = true;
		#endregion
		
		#region DOWNLOAD any not-yet-cached AssetBundles
		IEnumerator<AssetBundleLoader> asyncBundleDownloader = loaderList.Where((AssetBundleLoader bundleLoader) =>
                                                                                    {
				return (bundleLoader.IsDoneAttemptingToCache == true) && (bundleLoader.IsCached == false);
			}).GetEnumerator();

		m_onlineAssetBundlesLoadedSuccessfully = true;
		try
		{
			isDoneLoading = false;
			while (isDoneLoading == false)
			{
				isDoneLoading = true;
				foreach (var bundle in loaderList)
				{
					if (bundle.IsCached == false)	
					{
						isDoneLoading = false;
						m_onlineAssetBundlesLoadedSuccessfully = false;
					}
				}
				yield return null;		
			}
		}
		finally
		{
			if (asyncBundleDownloader != null)
			{
				asyncBundleDownloader.Dispose();
			}
		}
		#endregion
		
		
		yield break;
	}
	
	// gets the asset bundle with the content
	private IEnumerator GetAssetBundleManifest(string assetBundleManifestURI, List <AssetBundleDefinition> definitionList)
	{
		using (ContentLoader request = ContentLoaderManager.Instance.GetLoader( assetBundleManifestURI ))
		{
			// Download the manifest
	   		yield return CoroutineKeeper.Instance().StartCoroutine(request.Download());
	        try
	        {
	        	// Parse the asset bundle list.
	            WWW www = request.TryAndGetWWW();
	            if (string.IsNullOrEmpty(www.error))
	            {
					// Massage the path to get rid of the invalid characters.
					// This _will_ match the name of the file that was downloaded.
					string massagedPath = assetBundleManifestURI;
					foreach (var c in Path.GetInvalidPathChars())
					{
						massagedPath = massagedPath.Replace(c, '/');
					}
					byte[] decryptedManifest = Encryption.DecryptDataStub(www.bytes, Path.GetFileNameWithoutExtension(massagedPath));
	
					using (Stream localAssetBundleManifest = new MemoryStream(decryptedManifest))
					{
						JsonReader jsonReader = new JsonReader(localAssetBundleManifest);
	
						JsonDecoder decoder = new JsonDecoder(jsonReader.Deserialize<Dictionary<string, object>>());
						definitionList.AddRange(decoder.ReadArray<AssetBundleDefinition>("asset_bundles"));
					}
				}
				else
				{
					Debug.Log(string.Format("Failed to get manifest '{0}'", assetBundleManifestURI));
				}
	        }
	        catch (Exception e)
	        {
				Debug.Log(string.Format("Error trying to retrieve manifest '{0}': {1}\n{2}", assetBundleManifestURI, e.Message, e.StackTrace));
	        }
		}
		yield return null;
	}
	
	public T GetComponentFromAssetBundles<T>() where T : UnityEngine.Component
	{
		foreach (LoadedAssetBundle loadedAssetBundle in m_loadedAssetBundles)
		{
			foreach (UnityEngine.Object obj in loadedAssetBundle.Assets)
			{
				GameObject gameObject = obj as GameObject;
				if (gameObject != null)
				{
					T component = gameObject.GetComponent<T>();
					if (component != null)
					{
						return component;
					}
				}
			}
		}
		return null;
	}
	
	private IEnumerator CoalesceAssetBundleManifests(List<AssetBundleDefinition> cloudManifest, List<AssetBundleDefinition> cachedManifest, List<AssetBundleDefinition> builtInManifest)
	{
		cloudManifest.Clear();
		cachedManifest.Clear();
		builtInManifest.Clear();
		
		if (OnlineDefines.Initialized == true)
		{
			yield return CoroutineKeeper.Instance().StartCoroutine(GetAssetBundleManifest(AssetBundleUtil.CloudAssetBundleManifestURI, cloudManifest));
		}
		
		yield return CoroutineKeeper.Instance().StartCoroutine(GetAssetBundleManifest(AssetBundleUtil.CachedAssetBundleManifestURI, cachedManifest));
		
		yield return CoroutineKeeper.Instance().StartCoroutine(GetAssetBundleManifest(AssetBundleUtil.BuiltInAssetBundleManifestURI, builtInManifest));
		
		yield break;
	}
	
	private bool DoesCloudManifestDifferFromCachedManifest(List<AssetBundleDefinition> cloudManifest, List<AssetBundleDefinition> cachedManifest)
	{
		if (cloudManifest.Any() == true)
		{
			foreach (AssetBundleDefinition cloudDefinition in cloudManifest)
			{
				AssetBundleDefinition foundCacheDefinition = cachedManifest.FirstOrDefault((AssetBundleDefinition definition) =>
				{
					return (definition.m_name == cloudDefinition.m_name);
				});
				if ((foundCacheDefinition == null) || (foundCacheDefinition.m_crc != cloudDefinition.m_crc))
				{
					return true;
				}
			}
		}
		return false;
	}

	/* ##################################################
  	 *              PUBLIC INTERFACE METHODS
  	 * ################################################## */
  	 
  	public IEnumerator ShouldGetLatestAssetBundles(Action<bool> callback)
  	{
		List<AssetBundleDefinition> builtInManifest = new List<AssetBundleDefinition>();
		List<AssetBundleDefinition> cachedManifest = new List<AssetBundleDefinition>();
		List<AssetBundleDefinition> cloudManifest = new List<AssetBundleDefinition>();
		yield return CoroutineKeeper.Instance().StartCoroutine(CoalesceAssetBundleManifests(cloudManifest, cachedManifest, builtInManifest));
		bool result = cloudManifest.Any() && DoesCloudManifestDifferFromCachedManifest(cloudManifest, cachedManifest);
		
		callback(result);
	}
}
