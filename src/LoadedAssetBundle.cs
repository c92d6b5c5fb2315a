using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bundle that finished loading, with the assets it held.
/// </summary>
public class LoadedAssetBundle
{
	public readonly AssetBundleDefinition Definition;
	public readonly AssetBundle Bundle;
	public readonly IEnumerable<Object> Assets;

	public LoadedAssetBundle(AssetBundleDefinition definition, AssetBundle bundle, IEnumerable<Object> assets)
	{
		Definition = definition;
		Bundle = bundle;
		Assets = assets;
	}

	/// <summary>
	/// The AssetBundleManifest on one of the bundle's prefabs, or null.
	/// </summary>
	public AssetBundleManifest GetManifest()
	{
		foreach (Object asset in Assets)
		{
			GameObject gameObject = asset as GameObject;
			AssetBundleManifest manifest = (gameObject != null) ? gameObject.GetComponent<AssetBundleManifest>() : null;
			if (manifest != null)
			{
				return manifest;
			}
		}
		return null;
	}
}
