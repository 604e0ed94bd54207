/*
 * Stores typed key-value game data in memory and persists it to one file under
 * Application.persistentDataPath. DalDataManager lazily loads a DalCache on first access. DalCache
 * holds one dictionary per value type and converts to and from DalData, whose parallel key and
 * value lists JsonUtility can serialize, since JsonUtility does not handle dictionaries. Save
 * writes the JSON text through BinaryFormatter and Load reverses it. Setters change only memory,
 * so changes are lost unless Save is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Pelnelin
{
    public class DalCache
    {
        public readonly Dictionary<string, int> intTable = new Dictionary<string, int>();
        public readonly Dictionary<string, bool> boolTable = new Dictionary<string, bool>();
        public readonly Dictionary<string, long> longTable = new Dictionary<string, long>();
        public readonly Dictionary<string, string> stringTable = new Dictionary<string, string>();
        public readonly Dictionary<string, float> floatTable = new Dictionary<string, float>();

        public readonly Dictionary<string, List<int>> intListTable = new Dictionary<string, List<int>>();
        public readonly Dictionary<string, List<string>> stringListTable = new Dictionary<string, List<string>>();

        public DalCache() { }
        /// <summary>
        /// Rebuilds the dictionaries from the parallel lists by index. Each key list must be at
        /// least as long as its value list, and a duplicate key makes Add throw.
        /// </summary>
        public DalCache(DalData data) {
            DeserializeDic(intTable, data.intKeys, data.intValues);
            DeserializeDic(longTable, data.longKeys, data.longValues);
            DeserializeDic(boolTable, data.boolKeys, data.boolValues);
            DeserializeDic(stringTable, data.stringKeys, data.stringValues);
            DeserializeDic(floatTable, data.floatKeys, data.floatValues);
            // List tables go through wrapper objects because JsonUtility cannot serialize a list
            // of lists directly. The inner list is taken as is, not copied.
            for (int i = 0; i < data.intListValues.Count; i++)
            {
                intListTable.Add(data.intListKeys[i], data.intListValues[i].list);
            }
            for (int i = 0; i < data.stringListValues.Count; i++)
            {
                stringListTable.Add(data.stringListKeys[i], data.stringListValues[i].list);
            }
        }

        /// <summary>
        /// Flattens every table into fresh parallel lists, keeping key i aligned with value i. The
        /// list tables share their inner lists with the cache instead of copying them.
        /// </summary>
        public DalData Serialize() {
            var res = new DalData();
            SerializeDic(intTable, res.intKeys, res.intValues);
            SerializeDic(longTable, res.longKeys, res.longValues);
            SerializeDic(boolTable, res.boolKeys, res.boolValues);
            SerializeDic(stringTable, res.stringKeys, res.stringValues);
            SerializeDic(floatTable, res.floatKeys, res.floatValues);

            foreach (var item in intListTable)
            {
                res.intListKeys.Add(item.Key);
                res.intListValues.Add(new DalData.IntList { list = item.Value });
            }

            foreach (var item in stringListTable)
            {
                res.stringListKeys.Add(item.Key);
                res.stringListValues.Add(new DalData.StringList { list = item.Value });
            }

            return res;
        }

        /// <summary>
        /// Iterates over the values, so extra keys are ignored and missing keys throw.
        /// </summary>
        static void DeserializeDic<T>(Dictionary<string, T> dic, List<string> keys, List<T> values) {
            for(int i=0;i<values.Count;i++) {
                dic.Add(keys[i], values[i]);
            }
        }
        static void SerializeDic<T>(Dictionary<string, T> dic, List<string> keys, List<T> values) {
            foreach (var item in dic)
            {
                keys.Add(item.Key);
                values.Add(item.Value);
            }
        }
    }

    [Serializable]
    public class DalData
    {
        public List<int> intValues = new List<int>();
        public List<string> intKeys = new List<string>();

        public List<bool> boolValues = new List<bool>();
        public List<string> boolKeys = new List<string>();

        public List<long> longValues = new List<long>();
        public List<string> longKeys = new List<string>();

        public List<string> stringValues = new List<string>();
        public List<string> stringKeys = new List<string>();

        public List<float> floatValues = new List<float>();
        public List<string> floatKeys = new List<string>();


        public List<IntList> intListValues = new List<IntList>();
        public List<string> intListKeys = new List<string>();

        public List<StringList> stringListValues = new List<StringList>();
        public List<string> stringListKeys = new List<string>();

        [Serializable]
        public class IntList {
            public List<int> list = new List<int>();
        }

        [Serializable]
        public class StringList {
            public List<string> list = new List<string>();
        }
    }

    public static class DalDataManager
    {
        public const string FILE_NAME = "pelnelin.data";
        /// <summary>
        /// Null until the first Cache access or Load, and null again after Reset, so the next
        /// access reads from disk.
        /// </summary>
        static DalCache cache;
        public static string FilePath { get { return Path.Combine(Application.persistentDataPath, FILE_NAME); } }

        public static DalCache Cache {
            get {
                if(cache == null) {
                    Load();
                }
                return cache;
            }
        }

        // The save file holds a single string; no other type may be resolved while reading it.
        sealed class StringOnlyBinder : SerializationBinder
        {
            /// <summary>
            /// Throws for every type the formatter asks to bind, so reading stops with a
            /// SerializationException instead of creating that type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName) {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
        }

        public static void Save() {
            // The cache is flattened to JSON first, and that string is the only object the
            // formatter writes. File.Create replaces any earlier file.
            string json = JsonUtility.ToJson(Cache.Serialize());
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Create(FilePath);
            bf.Serialize(file, json);
            file.Close();
        }

        public static void Load() {
            // Does nothing when data is already in memory, so unsaved changes are never
            // overwritten by the file.
            if(cache != null) return;
            if(File.Exists(FilePath)) {
                var data = new DalData();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StringOnlyBinder();
                using FileStream file = File.Open(FilePath, FileMode.Open);
                // A file holding anything other than a string fails here, either in the binder or
                // in the cast.
                string json = (string) bf.Deserialize(file);
                // Overwriting an empty DalData keeps its empty lists for any field the JSON lacks,
                // so the DalCache constructor finds no null list.
                JsonUtility.FromJsonOverwrite(json, data);
                file.Close();
                cache = new DalCache(data);
            } else {
                // With no file yet, the game starts with empty tables.
                cache = new DalCache();
            }
        }

        /// <summary>
        /// Deletes the file and drops the cache. The next access starts empty because no file
        /// remains.
        /// </summary>
        public static void Reset() {
            if (File.Exists(FilePath)) {
                File.Delete(FilePath);
            }
            cache = null;
        }

        // Set
        public static void SetInt(string key, int val) {
            // Adds or replaces the value in memory only; nothing reaches disk until Save.
            Cache.intTable[key] = val;
        }
        public static void SetBool(string key, bool val) {
            Cache.boolTable[key] = val;
        }
        public static void SetLong(string key, long val) {
            Cache.longTable[key] = val;
        }
        public static void SetString(string key, string val) {
            Cache.stringTable[key] = val;
        }
        public static void SetFloat(string key, float val) {
            Cache.floatTable[key] = val;
        }

        /// <summary>
        /// The list is stored by reference, so later edits the caller makes to it are saved too.
        /// </summary>
        public static void SetIntList(string key, List<int> val) {
            Cache.intListTable[key] = val;
        }
        public static void SetStringList(string key, List<string> val) {
            Cache.stringListTable[key] = val;
        }




        // GET
        public static int GetInt(string key, int defVal = 0) {
            return GetVal(Cache.intTable, key, defVal);
        }
        public static bool GetBool(string key, bool defVal) {
            return GetVal(Cache.boolTable, key, defVal);
        }

        public static long GetLong(string key, long defVal) {
            return GetVal(Cache.longTable, key, defVal);
        }

        public static string GetString(string key, string defVal) {
            return GetVal(Cache.stringTable, key, defVal);
        }

        public static float GetFloat(string key, float defVal) {
            return GetVal(Cache.floatTable, key, defVal);
        }

        /// <summary>
        /// Creates and stores an empty list for an unknown key, then returns the stored list
        /// itself, so callers change saved data by editing it.
        /// </summary>
        public static List<int> GetIntList(string key) {
            if(!Cache.intListTable.ContainsKey(key)) {
                Cache.intListTable[key] = new List<int>();
            }

            return Cache.intListTable[key];
        }

        public static List<string> GetStringList(string key) {
            if(!Cache.stringListTable.ContainsKey(key)) {
                Cache.stringListTable[key] = new List<string>();
            }

            return Cache.stringListTable[key];
        }

        /// <summary>
        /// A missing key stores the default, so it is written on the next Save and later calls
        /// ignore a different default. For example, GetInt("a", 5) followed by GetInt("a", 7)
        /// returns 5 both times.
        /// </summary>
        static T GetVal<T>(Dictionary<string, T> dic, string key, T def) {
            if(dic.ContainsKey(key)) {
                return dic[key];
            } else {
                dic[key] = def;
                return def;
            }
        }







        /// <summary>
        /// Returns the same JSON text Save would write, without touching the file.
        /// </summary>
        public static string Dump() {
            return JsonUtility.ToJson(Cache.Serialize());
        }
    }
}
