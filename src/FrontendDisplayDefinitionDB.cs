/*
 * Picks a random display prefab from the definitions, or returns null when there are none.
 */
using UnityEngine;

public class FrontendDisplayDefinitionDB : ResourceDefinitionDB<FrontendDisplay, FrontendDisplayDefinitionDB>
{
	public FrontendDisplay GetRandomDisplayPrefab()
	{
		if (DefinitionList.Length == 0)
		{
			return null;
		}

		return DefinitionList[Random.Range(0, DefinitionList.Length)];
	}

}
