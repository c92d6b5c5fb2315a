using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * Gathers the game objects with 2D store content in order to subseqently check their
 *  images against the store's content manifest.
 */
internal class StoreContent
{
	/// <summary>
	/// Unused by the shown code; objects are collected via AddStoreImage, not by tag.
	/// </summary>
	private const string kStoreContentAssetTag = "StoreContent";

	public StoreContent()
	{
	}

	/// <summary>
	/// Single shared instance; the public constructor still allows separate instances with their
	/// own lists.
	/// </summary>
	private static StoreContent g_instance = new StoreContent();
	public static StoreContent Instance
	{
		get
		{
			return g_instance;
		}
	}

	/**
	 * Adds the gameObject to the list of store content items
	 */
	public void AddStoreImage(GameObject gameObject)
	{
		// Only objects with a UITexture are kept; null or texture-less objects are ignored
		// silently.
		UITexture texture = (null != gameObject) ? gameObject.GetComponent<UITexture>() : null;
		if (null != texture)
		{
			m_storeContentObjects.Add(gameObject);
		}
	}

	/**
	 * Returns the list of store content game objects
	 */
	public IEnumerable<GameObject> GetStoreContentObjects()
	{
		return m_storeContentObjects;
	}

	/**
	 * Unload any content from the previous store
	 */
	public void Unload()
	{
		// Must be called when leaving a store, otherwise destroyed objects from the previous store
		// stay in the list.
		m_storeContentObjects.Clear();
	}

	private List<GameObject> m_storeContentObjects = new List<GameObject>();
}
