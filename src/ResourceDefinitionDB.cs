using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A database of definition components, one instance per database type, kept across scenes. Load
/// instantiates the prefab named after the database type from Resources, else the database prefab
/// among the loaded assets (an asset bundle's), else an empty database; asset bundle manifests then
/// merge their definitions in.
/// </summary>
public class ResourceDefinitionDB<TDef, TDB> : MonoBehaviour
	where TDef : Component
	where TDB : ResourceDefinitionDB<TDef, TDB>
{
	public TDef[] DefinitionList = new TDef[0];

	private static TDB m_instance;

	/// <summary>
	/// Loads the database on first use.
	/// </summary>
	public static TDB Instance()
	{
		if (m_instance == null)
		{
			Load();
		}
		return m_instance;
	}

	public static void Load()
	{
		if (m_instance != null)
		{
			return;
		}
		GameObject prefab = Resources.Load(typeof(TDB).Name) as GameObject;
		if (prefab == null)
		{
			TDB loaded = Resources.FindObjectsOfTypeAll(typeof(TDB)).FirstOrDefault() as TDB;
			prefab = (loaded != null) ? loaded.gameObject : null;
		}
		GameObject database = (prefab != null) ? (GameObject)Object.Instantiate(prefab) : new GameObject(typeof(TDB).Name);
		m_instance = database.GetComponent<TDB>();
		if (m_instance == null)
		{
			m_instance = database.AddComponent<TDB>();
		}
		DontDestroyOnLoad(database);
	}

	public static void Unload()
	{
		if (m_instance != null)
		{
			Destroy(m_instance.gameObject);
		}
		m_instance = null;
	}

	/// <summary>
	/// The first definition whose object has the given name, or null.
	/// </summary>
	public TDef FindByName(string name)
	{
		return DefinitionList.FirstOrDefault(definition => definition != null && definition.name == name);
	}

	public virtual TDef FindByNameOrDefault(string name)
	{
		return FindByName(name);
	}

	/// <summary>
	/// Appends the definitions after the ones already held.
	/// </summary>
	public virtual void Merge(IEnumerable<TDef> list)
	{
		DefinitionList = DefinitionList.Concat(list).ToArray();
	}

	public virtual void Merge(TDB otherDB)
	{
		Merge(otherDB.DefinitionList);
	}
}
