/*
 * Holds avatar definitions plus two fallback avatars, DefaultAvatar and UnknownAvatar. Merges fill
 * a fallback only while it is still unset, so the first source that supplies one keeps it. Lookups
 * by name or id return DefaultAvatar when nothing matches.
 */
using UnityEngine;

public class AvatarDefinitionDB : ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB> {

    public AvatarDefinition DefaultAvatar;
    public AvatarDefinition UnknownAvatar;

    /// <summary>
    /// A null manifest is ignored, and a manifest never supplies UnknownAvatar; only merging
    /// another DB can.
    /// </summary>
    public void Merge(AssetBundleManifest manifest)
    {
        if(manifest != null)
        {
            Merge(manifest.Avatars);
            if(DefaultAvatar == null)
            {
                DefaultAvatar = manifest.DefaultAvatar;
            }
        }
    }

    public override void Merge(AvatarDefinitionDB otherDB)
    {
        base.Merge(otherDB);
        if(DefaultAvatar == null)
        {
            DefaultAvatar = otherDB.DefaultAvatar;
        }
        if(UnknownAvatar == null)
        {
            UnknownAvatar = otherDB.UnknownAvatar;
        }
    }

    public override AvatarDefinition FindByNameOrDefault(string name)
    {
        var av = FindByName(name);
        return av != null ? av : DefaultAvatar;
    }

    public AvatarDefinition FindByIdOrDefault(ItemId id)
    {
        var av= FindById(id);
        return av != null ? av : DefaultAvatar;

    }

    /// <summary>
    /// Linear scan that skips null entries. A miss logs an error and returns null, so
    /// FindByIdOrDefault also logs that error before it falls back.
    /// </summary>
    public AvatarDefinition FindById(ItemId id)
    {
        for (int i = 0; i < DefinitionList.Length; i++)
        {
            AvatarDefinition t = DefinitionList[i];
            if (t != null && t.Id == id)
                return t;
        }

        Debug.LogError("Resource Definition not found = " + id.ToString());
        return null;
    }   
}
