/*
 * Maps ScriptableObject assets to string ids and back, so saves can store references to them.
 * scriptableDataBase groups assets under their type's assembly-qualified name. Each group's
 * entries must implement IDatabaseSaved, whose GetGuid value is the saved id. The outer methods
 * pick the group for the given Type and delegate to DataBaseGroup, which scans its entries in
 * order.
 */
using System;
using System.Collections.Generic;
using Magic.Helpers;
using Sirenix.Serialization;
using UnityEngine;


public class ScriptableSaveDatabase : SingletonSerializedScriptableObject<ScriptableSaveDatabase>
{
    [TypeName]
    public List<string> scriptableListToParse = new List<string>();

    /// <summary>
    /// Keyed by Type.AssemblyQualifiedName, so lookups must pass the exact registered type, not a
    /// base or derived type; it is marked for Odin serialization, which can store the dictionary.
    /// </summary>
    [OdinSerialize]
    public Dictionary<string, DataBaseGroup> scriptableDataBase = new Dictionary<string, DataBaseGroup>();
    
    
    /// <summary>
    /// A null id or an unregistered type gives null; an empty id also gives null, through
    /// DataBaseGroup.
    /// </summary>
    public ScriptableObject GetScriptableReferenceFromSavableID(Type type, string savableID)
    {
        if (savableID == null)
        {
            return null;
        }

        if (!scriptableDataBase.ContainsKey(type.AssemblyQualifiedName))
        {
            return null;
        }

        DataBaseGroup dataBaseResult = null;
        
        if (scriptableDataBase.TryGetValue(type.AssemblyQualifiedName, out dataBaseResult))
        {
            return dataBaseResult.GetScriptableFromSavableId(savableID);
        }

        return null;
    }

    /// <summary>
    /// Appends to scriptableList instead of replacing it, and creates the list when it is null; an
    /// unregistered type returns first, so a null list stays null. Example: ids [a, "", x] with
    /// only a registered give [A, null, null], or [A] when removeNullEntries is true. Each found
    /// asset is cast to T, so an entry of another type throws.
    /// </summary>
    public void GetScriptableReferencesFromSavableIDList<T>(Type type, List<string> savableID, bool removeNullEntries,
        ref List<T> scriptableList) where T : ScriptableObject
    {
        if (!scriptableDataBase.ContainsKey(type.AssemblyQualifiedName))
        {
            return;
        }

        if (scriptableList == null)
        {
            scriptableList = new List<T>();
        }

        DataBaseGroup dataBaseResult = null;
        
        if (scriptableDataBase.TryGetValue(type.AssemblyQualifiedName, out dataBaseResult))
        {
            if (savableID != null)
            {
                for (int i = 0; i < savableID.Count; i++)
                {
                    //Parsing list for guids, if not setted: set as empty reference
                    T currentScriptable = (T) dataBaseResult.GetScriptableFromSavableId(savableID[i]);

                    if (currentScriptable != null || !removeNullEntries)
                    {
                        scriptableList.Add(currentScriptable);
                    }
                }
            }
        }
    }

    /// <summary>
    /// An unregistered type gives null, while a registered type with no matching entry gives an
    /// empty string.
    /// </summary>
    public string GetSavableIDFromScriptable(Type type, ScriptableObject scriptable)
    {
        if (!scriptableDataBase.ContainsKey(type.AssemblyQualifiedName))
        {
            return null;
        }

        DataBaseGroup dataBaseResult = null;
        
        if (scriptableDataBase.TryGetValue(type.AssemblyQualifiedName, out dataBaseResult))
        {
            return dataBaseResult.GetSavableIdFromScriptable(scriptable);
        }

        return "";
    }
    
    
    /// <summary>
    /// Null assets are skipped, but a non-null asset missing from the group still adds an empty
    /// string; the list is created when null and cleared only on request.
    /// </summary>
    public void GetSavableIDsFromScriptableList<T>(Type type,List<T> scriptable, ref List<string> idList, bool clearIdList = false) where T:ScriptableObject
    {
        if (!scriptableDataBase.ContainsKey(type.AssemblyQualifiedName))
        {
            return;
        }

        if (idList == null)
        {
            idList = new List<string>();
        }

        if (clearIdList)
        {
            idList.Clear();
        }
        
        DataBaseGroup dataBaseResult = null;
        
        if (scriptableDataBase.TryGetValue(type.AssemblyQualifiedName, out dataBaseResult))
        {
            for (int i = 0; i < scriptable.Count; i++)
            {
                if (scriptable[i] != null)
                {
                    idList.Add(dataBaseResult.GetSavableIdFromScriptable(scriptable[i]));
                }
            }
        }
    }

    #region Databases
    
    [Serializable]
    public class DataBaseGroup
    {
        public List<ScriptableObject> entries = new List<ScriptableObject>();

        /// <summary>
        /// The asset must implement IDatabaseSaved or the cast throws; its guid is returned only
        /// when some entry carries the same guid, otherwise an empty string.
        /// </summary>
        public string GetSavableIdFromScriptable(ScriptableObject scriptable)
        {
            if (scriptable == null)
            {
                return "";
            }

            string guid = ((IDatabaseSaved)scriptable).GetGuid();

            for (int j = 0; j < entries.Count; j++)
            {
                IDatabaseSaved currentEntry = entries[j] as IDatabaseSaved;

                if (currentEntry != null && currentEntry.GetGuid() == guid)
                {
                    return currentEntry.GetGuid();
                }
            }
            return "";
        }
        
        /// <summary>
        /// Null or destroyed entries are skipped by Unity's object truth test, and if several
        /// entries share the id, the first one wins.
        /// </summary>
        public ScriptableObject GetScriptableFromSavableId(string savableID)
        {
            if (savableID == string.Empty)
            {
                return null;
            }
            
            for (int j = 0; j < entries.Count; j++)
            {
                if (entries[j] && ((IDatabaseSaved)entries[j]).GetGuid() == savableID)
                {
                    return entries[j];
                }
            }

            return null;
        }
    }
    #endregion
}
