/*
 * Lets campaign objects be stored as a short type name plus an encoded string, and rebuilt from
 * those two later. RefreshLoadableTypes fills the name-to-type table. It must run before Decode,
 * which looks types up in that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class CampaignUtils
{
    private static Dictionary<string, Type> s_loadableTypes;

    public static void RefreshLoadableTypes()
    {
        s_loadableTypes = new Dictionary<string, Type>();
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Gathers each exported type in the loaded assemblies that derives from a type in
            // s_types. The base types themselves are left out, because IsSubclassOf is false for a
            // type against itself. When two types share a Name, the one found last replaces the
            // other.
            foreach (Type type in assembly.GetExportedTypes().Where(t => s_types.Any<Type>(p => t.IsSubclassOf(p))))
            {
                s_loadableTypes[type.Name] = type;
            }
        }
    }

    public static T Decode<T>(string encodedObject, string type) where T : class, IDecodable
    {
        if (string.IsNullOrEmpty(type))
        {
            throw new Exception("Error, cannot decode object using null or empty type!!!");
        }

        if (string.IsNullOrEmpty(encodedObject))
        {
            throw new Exception("Error, encoded object string is null or empty.  Cannot decode!");
        }

        Type foundType = null;
        // An unknown name throws rather than returning null, so callers always get either an
        // object or an exception.
        if (s_loadableTypes.TryGetValue(type, out foundType))
        {
            return Util.Decode<T>(encodedObject, foundType);
        }
        else
        {
            throw new Exception("Error, type '" + type + "' not found!");
        }
    }

    public static void Encode(IEncodable obj, out string encodedObject, out string type)
    {
        if (null == obj)
        {
            throw new Exception("Error, cannot encode null object!");
        }

        // Only the short type name is kept, which matches the keys that RefreshLoadableTypes
        // stores and Decode looks up.
        type = obj.GetType().Name;
        encodedObject = Util.Encode(obj);
    }

    /// <summary>
    /// Base classes whose subclasses can be rebuilt by name. Adding a base here makes its
    /// subclasses loadable after the next refresh.
    /// </summary>
    private static readonly Type[] s_types = new Type[] 
    { 
        typeof(ScenarioObjective),
        typeof(CampaignEvent),
        typeof(CampaignEventSequenceTrigger),
    };
}
