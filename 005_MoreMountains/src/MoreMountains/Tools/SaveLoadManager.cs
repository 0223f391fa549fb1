/*
 * Stores each profile's save data as one BinaryFormatter-serialized Dictionary<string, object> in
 * ConsolePlayerPrefs, under the key "save" plus GameManager.Instance.ProfileId (for example
 * "save1" for profile 1). Each dictionary value is itself the serialized bytes of one saved
 * object. Save and Load therefore deserialize the whole dictionary and then serialize or
 * deserialize a single named entry. HasKey, Save, Load and DeleteSave all act on whichever profile
 * is current when they are called. The folder and current-save deletes clear whole profile keys
 * and also run the flowchart's "DeleteVariables" block.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Text;
using MoreMountains.CorgiEngine;
using JALVIBEX.ConsoleManagers.Storage;

namespace MoreMountains.Tools
{
	/// <summary>
	/// A class to interface the game with our save file.
	/// </summary>
	public static class SaveLoadManager
	{
        /// <summary>
        /// Deserializes the current profile's whole dictionary just to test for one entry name, and
        /// returns false when the profile has no stored key at all.
        /// </summary>
        public static bool HasKey(string a_Key)
        {
            Dictionary<string, object> saveObject;
            var key = "save" + GameManager.Instance.ProfileId;
            using (MemoryStream stream = new MemoryStream())
            {
                if (!ConsolePlayerPrefs.HasKey(key))
                {
                    return false;
                }
                var data = ConsolePlayerPrefs.GetBytes(key);

                stream.Write(data, 0, data.Length);
                // Write leaves the position at the end of the stream, so without rewinding,
                // Deserialize would start reading past the data.
                stream.Seek(0, SeekOrigin.Begin);
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                saveObject = formatter.Deserialize(stream) as Dictionary<string, object>;
            }
            return saveObject.ContainsKey(a_Key);
        }

        /// <summary>
        /// Read-modify-write: loads the existing dictionary (or starts an empty one for a new
        /// profile), replaces the named entry, then writes the whole dictionary back under the same
        /// key.
        /// </summary>
        public static void Save(object saveObject, string fileName)
        {
            Dictionary<string, object> allSaves;
            var key = "save" + GameManager.Instance.ProfileId;
            using (MemoryStream stream = new MemoryStream())
            {
                if (ConsolePlayerPrefs.HasKey(key))
                {
                    var data = ConsolePlayerPrefs.GetBytes(key);
                    stream.Write(data, 0, data.Length);
                    stream.Seek(0, SeekOrigin.Begin);
                    var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    allSaves = formatter.Deserialize(stream) as Dictionary<string, object>;
                }
                else
                {
                    allSaves = new Dictionary<string, object>();
                }
            }
            var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                // The object is serialized on its own into bytes, so the dictionary holds byte
                // arrays rather than the live object, and saveObject must be serializable by
                // BinaryFormatter.
                binaryFormatter.Serialize(stream, saveObject);
                // Indexer assignment adds a new entry or overwrites an earlier save of the same
                // name.
                allSaves[fileName] = stream.ToArray();
            }


            using (MemoryStream stream = new MemoryStream())
            {
                // The outer dictionary is serialized again with all its entries, so every Save
                // rewrites the full profile data even when only one entry changed.
                binaryFormatter.Serialize(stream, allSaves);
                ConsolePlayerPrefs.SetBytes(key, stream.ToArray());
                ConsolePlayerPrefs.EnableAutoSave();
            }
        }

        /// <summary>
        /// Returns null both when the profile has no stored key and when the named entry is absent,
        /// so callers cannot tell these cases apart; otherwise it returns the deserialized object,
        /// which the caller casts to its own type.
        /// </summary>
        public static object Load(string fileName)
        {
            Dictionary<string, object> allSaves;
            var key = "save" + GameManager.Instance.ProfileId;
            using (MemoryStream stream = new MemoryStream())
            {
                if (!ConsolePlayerPrefs.HasKey(key))
                {
                    return null;
                }
                var data = ConsolePlayerPrefs.GetBytes(key);

                stream.Write(data, 0, data.Length);
                stream.Seek(0, SeekOrigin.Begin);
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                allSaves = formatter.Deserialize(stream) as Dictionary<string, object>;
            }
            if (!allSaves.ContainsKey(fileName))
            {
                return null;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                // Save writes every entry as a byte array, so this cast yields the bytes of the
                // single object to restore.
                var data = allSaves[fileName] as byte[];
                stream.Write(data, 0, data.Length);
                stream.Seek(0, SeekOrigin.Begin);
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Deletes a prefs key named fileName itself, then removes the same name from the current
        /// profile's dictionary; the two save calls at the end run whether or not anything was
        /// removed.
        /// </summary>
        public static void DeleteSave(string fileName)
        {
            ConsolePlayerPrefs.DeleteKey(fileName);
            var key = "save" + GameManager.Instance.ProfileId;
            if (ConsolePlayerPrefs.HasKey(key))
            {
                Dictionary<string, object> allSaves;
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // A stream built over the stored bytes starts at position zero, so no Seek is
                // needed here, unlike in the other methods.
                using (MemoryStream stream = new MemoryStream(ConsolePlayerPrefs.GetBytes(key)))
                {
                    allSaves = formatter.Deserialize(stream) as Dictionary<string, object>;
                }
                // The dictionary is re-serialized and stored only when the entry existed and was
                // removed; a missing entry leaves the stored bytes untouched.
                if (allSaves != null && allSaves.Remove(fileName))
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        formatter.Serialize(stream, allSaves);
                        ConsolePlayerPrefs.SetBytes(key, stream.ToArray());
                    }
                }
            }
            ConsolePlayerPrefs.Save();
            MonoBehaviourSingletonPersistent<StorageManager>.Instance.SavePlayerPrefs();
        }

        /// <summary>
        /// Clears profiles 0, 1 and 2 in turn, so ResetAllUnlockables and the DeleteVariables block
        /// each run three times, then the prefs are saved once at the end.
        /// </summary>
        public static void DeleteSaveFolder()
        {
            DeleteSaveFolder1();
            DeleteSaveFolder2();
            DeleteSaveFolder3();
            ConsolePlayerPrefs.Save();
            MonoBehaviourSingletonPersistent<StorageManager>.Instance.SavePlayerPrefs();
        }

        public static void DeleteSaveFolder1()
        {
            // This fixed key matches what "save" plus ProfileId yields for profile 0.
            ConsolePlayerPrefs.DeleteKey("save0");
            UnlockablesManager.ResetAllUnlockables();
            // The current profile is remembered and ProfileId is set to 0 only while the block
            // runs, so anything the block reads through ProfileId sees profile 0; the original
            // value is restored afterwards.
            int ProfId = GameManager.Instance.ProfileId;
            GameManager.Instance.ProfileId = 0;
            var flowchart = GameManager.Instance.Flowchart;
            // A missing flowchart or a missing DeleteVariables block silently skips this step,
            // while the key deletion and the unlockables reset still happen.
            if (flowchart)
            {
                var block = flowchart.FindBlock("DeleteVariables");
                if (block)
                {
                    flowchart.ExecuteBlock(block);
                }
            }
            GameManager.Instance.ProfileId = ProfId;
        }

        /// <summary>
        /// Same steps as DeleteSaveFolder1, but for profile 1 and key "save1".
        /// </summary>
        public static void DeleteSaveFolder2()
        {
            ConsolePlayerPrefs.DeleteKey("save1");
            UnlockablesManager.ResetAllUnlockables();
            int ProfId = GameManager.Instance.ProfileId;
            GameManager.Instance.ProfileId = 1;
            var flowchart = GameManager.Instance.Flowchart;
            if (flowchart)
            {
                var block = flowchart.FindBlock("DeleteVariables");
                if (block)
                {
                    flowchart.ExecuteBlock(block);
                }
            }
            GameManager.Instance.ProfileId = ProfId;
        }

        /// <summary>
        /// Same steps as DeleteSaveFolder1, but for profile 2 and key "save2".
        /// </summary>
        public static void DeleteSaveFolder3()
        {
            ConsolePlayerPrefs.DeleteKey("save2");
            UnlockablesManager.ResetAllUnlockables();
            int ProfId = GameManager.Instance.ProfileId;
            GameManager.Instance.ProfileId = 2;
            var flowchart = GameManager.Instance.Flowchart;
            if (flowchart)
            {
                var block = flowchart.FindBlock("DeleteVariables");
                if (block)
                {
                    flowchart.ExecuteBlock(block);
                }
            }
            GameManager.Instance.ProfileId = ProfId;
        }
        /// <summary>
        /// Clears the key of whichever profile is current without switching ProfileId, so the
        /// DeleteVariables block runs under the current profile.
        /// </summary>
        public static void DeleteCurrentSave()
        {
            ConsolePlayerPrefs.DeleteKey(String.Format("save{0}", GameManager.Instance.ProfileId));
            UnlockablesManager.ResetAllUnlockables();
            var flowchart = GameManager.Instance.Flowchart;
            if (flowchart)
            {
                var block = flowchart.FindBlock("DeleteVariables");
                if (block)
                {
                    flowchart.ExecuteBlock(block);
                }
            }
        }
    }
}
