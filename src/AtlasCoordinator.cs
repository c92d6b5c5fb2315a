/// <summary>
/// For each entry, reads the current platform settings, points the entry's ReferenceAtlas at the
/// retina or the standard atlas through its replacement field, and unloads the texture of the atlas
/// not chosen. A null chosen atlas leaves the replacement as it was. A null other atlas skips the
/// unload.
/// </summary>
public class AtlasCoordinator : UnityEngine.ScriptableObject
{
    [System.Serializable]
    public class AtlasEntry
    {
        public UIAtlas ReferenceAtlas;
        public UIAtlas RetinaAtlas;
        public UIAtlas StandardAtlas;
    }

    public AtlasEntry[] Entries = new AtlasEntry[0];
    public UIFont[] Fonts = new UIFont[0];

    public void Initialize()
    {
        foreach (var entry in Entries)
        {
            bool isRetina = PlatformSettingsManager.GetCurrentPlatformSettings().bRetinaTextures;

            // Swap references to the actual atlases.
            UIAtlas atlasRef = isRetina ? entry.RetinaAtlas : entry.StandardAtlas;
            UIAtlas atlasToDestroy = isRetina ? entry.StandardAtlas : entry.RetinaAtlas;
            
            if (atlasRef != null) {
                entry.ReferenceAtlas.replacement = atlasRef;
            }

            // Unload texture asset
            if (atlasToDestroy != null) {
                UnityEngine.Resources.UnloadAsset( atlasToDestroy.texture );
            }
        }
    }
}
