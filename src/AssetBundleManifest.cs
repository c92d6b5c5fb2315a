/*
 * Component that holds a bundle's content references; ReferenceAtlases and ReferenceFonts start as
 * empty arrays rather than null, so looping over them needs no null check.
 */
using UnityEngine;
using JsonFx.Json;

public class AssetBundleManifest : MonoBehaviour
{
	public AvatarDefinition DefaultAvatar;
	
	public AvatarDefinition[] Avatars;
	public FactionDefinition[] Decks;
	public FrontendDisplay[] FrontendDisplays;
	public LocalizedTextSourceGroup[] LocalizedText;
	
	public AtlasCoordinator Atlases;
	public UIAtlas[] ReferenceAtlases = new UIAtlas[0];
	public UIFont[] ReferenceFonts = new UIFont[0];
	public UITexture[] StoreImages;
}
