/*
 * Saves and loads one serialized object holding the game's settings. Save serializes it with
 * BinaryFormatter into memory and then writes either a file or a run of PlayerPrefs strings. Load
 * reverses whichever storage is in use, and CleanSave empties it. Both the storage choice and the
 * file path come from two build config flags, read through PlatformBridge on every call.
 * Deserialization goes through VersionDeserializationBinder, which resolves type names against
 * this assembly and refuses types from elsewhere.
 */
namespace Valbezo.Game {

    using UnityEngine;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Collections.Generic;

    public class UserSettingsSerialization {

        /// <summary>
        /// Seconds within which a second save or load only logs a warning; calls are never blocked.
        /// </summary>
        private const float DELAY_WARNING = 5;

        /// <summary>
        /// -1 means no save or load has happened yet, so the first call never warns.
        /// </summary>
        private static float _lastSaveTime = -1;
        private static float _lastloadTime = -1;

        /// <summary>
        /// PlayerPrefs storage is used unless whispersync or the public save debug flag is on;
        /// either flag switches to file storage at the paths chosen in currentFilePath.
        /// </summary>
        private static bool  bUsePlayerPref
        {
            get
            {
                if (PlatformBridge.Instance.GetBuildConfigVariable("valbezo.gamecircle.whispersync.enable") == "true")
                {
                    return false;
                }
                if (PlatformBridge.Instance.GetBuildConfigVariable("com.valbezo.game.debug.public.save") == "true")
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// File path used when PlayerPrefs storage is off: a path built from the bundle id under
        /// whispersync, a fixed media path under the debug flag, and otherwise a file in
        /// persistentDataPath.
        /// </summary>
        private static string currentFilePath
        {
            get
            {
                if (PlatformBridge.Instance.GetBuildConfigVariable("valbezo.gamecircle.whispersync.enable") == "true")
                {
                    return string.Format("/data/data/{0}/SaveData.mdo", PlatformBridge.Instance.GetBuildConfigVariable("valbezo.application.bundleid"));
                }
                if(PlatformBridge.Instance.GetBuildConfigVariable("com.valbezo.game.debug.public.save") == "true")
                {
                    return "/storage/emulated/0/media/SaveData.mdo";
                }

                return Application.persistentDataPath + "/SaveData.mdo";
            }
        }

        public static bool DoesFileExist { get { return File.Exists(currentFilePath); } }

        /// <summary>
        /// Chunk key names: index 0 is MainSave and later indexes append the number, so index 2
        /// gives MainSave2.
        /// </summary>
        private static string GetSavePlayerPrefName(int iPlayerPrefKey)
        {
            string sPlayerPrefName = "MainSave";
            if (iPlayerPrefKey >0)
            {        
                sPlayerPrefName += iPlayerPrefKey;
            }
            return sPlayerPrefName;
        }

        public static void  WriteObject<T>(Stream stream, T data)
        {
            var formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            formatter.Serialize(stream, data);
        }

        /// <summary>
        /// The stream is closed whether or not deserialization throws, so callers need not close
        /// it; a thrown exception still reaches the caller.
        /// </summary>
        public static void ReadObject<T> (ref T data, Stream stream)
        {
            var formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            try
            {
                data = (T) formatter.Deserialize(stream);
            }
            finally
            {
                stream.Close();
            }
        }

        public static ESaveValbezoError Save<T>(T data)
        {
            string path = currentFilePath;
            if (_lastSaveTime != -1 && (Time.time - _lastSaveTime) < DELAY_WARNING)
            {
                ValbezoDebug.LogWarning("[Save] Last Save occured in the last " + DELAY_WARNING + " sec");
            }

            _lastSaveTime = Time.time;
            try
            {
                // Serialized in memory first, so a failure leaves the previous save whole.
                MemoryStream stream = new MemoryStream();
                WriteObject<T>(stream, data);

                if (bUsePlayerPref)
                {
                    // PlayerPrefs stores strings, so the bytes are cut into chunks of up to 450
                    // bytes, each Base64 encoded to at most 600 characters and stored under
                    // consecutive keys.
                    const int MAX_STRING_LENGTH = 450;
                    using (BinaryReader binaryReader = new BinaryReader(stream))
                    {
                        int iPlayerPrefKey = 0;
                        // Serializing left the position at the end of the stream, so it is rewound
                        // before the chunks are read.
                        binaryReader.BaseStream.Position = 0;
                        while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                        {
                            byte[] readableBuffer = binaryReader.ReadBytes(MAX_STRING_LENGTH);
                            string stringBuffer = System.Convert.ToBase64String(readableBuffer);
                            PlayerPrefs.SetString(GetSavePlayerPrefName(iPlayerPrefKey), stringBuffer);
                            iPlayerPrefKey++;
                        }

                        // Load stops at the first missing key, so deleting the key just past the
                        // last chunk cuts off any longer earlier save. Example: 1000 bytes gives
                        // chunks of 450, 450 and 100 under MainSave, MainSave1 and MainSave2, and
                        // MainSave3 is removed.
                        PlayerPrefs.DeleteKey(GetSavePlayerPrefName(iPlayerPrefKey));
                    }

                    PlayerPrefs.Save();
                }
                else
                {
                    File.WriteAllBytes(path, stream.ToArray());
                }

                stream.Close();
            }
            catch (System.Exception e)
            {
                // Any failure while serializing or writing is logged and reported as UnknowError;
                // the save timestamp has already been updated.
                ValbezoDebug.LogError("[Save] An exception has occurred while saving data: " + e.Message);
                return ESaveValbezoError.UnknowError;
            }
            ValbezoDebug.Log("[Save] Successfully saved data.");
            
            return ESaveValbezoError.NoError;
        }

        public static ESaveValbezoError Load<T>(ref T loadedData)
        {
            string path = currentFilePath;
            bool success = true;
            
            if (_lastloadTime != -1 && (Time.time - _lastloadTime) < DELAY_WARNING)
            {
                ValbezoDebug.LogWarning("[Save] Last Load occured in the last " + DELAY_WARNING + " sec");
            }
            
            _lastloadTime = Time.time;

            // loadedData is assigned only on success, so after any failure the caller keeps its
            // previous value.
            T output = default(T);

            try
            {
                Stream stream = null;
                if (bUsePlayerPref)
                {
                    List<byte[]> listOfBytes = new List<byte[]>();
                    int iPlayerPrefKey = 0;
                    // Reads consecutive keys from MainSave up to the first missing one, so the
                    // number of keys found is the number of chunks.
                    while (true)
                    {
                        string prefName = GetSavePlayerPrefName(iPlayerPrefKey);
                        if (!PlayerPrefs.HasKey(prefName))
                        {
                            break;
                        }
                        string saveData = PlayerPrefs.GetString(prefName);

                        // An invalid Base64 string throws here and is caught below like any other
                        // load failure.
                        byte[] buffer = System.Convert.FromBase64String(saveData);
                        listOfBytes.Add(buffer);
                        iPlayerPrefKey++;
                    }

                    if (listOfBytes.Count == 0)
                    {
                        return ESaveValbezoError.FileNotExist;
                    }

                    ValbezoDebug.Log("[Save] Found " + listOfBytes.Count + " save arrays");
                    int iTotalLength = 0;
                    foreach (byte[] local in listOfBytes)
                    {
                        iTotalLength += local.Length;
                    }

                    ValbezoDebug.Log("[Save] Total length = " + iTotalLength);
                    // The chunks are joined in key order into one buffer, rebuilding the bytes
                    // Save wrote.
                    byte[] memStreamArray = new byte[iTotalLength];
                    int iCopyIndex = 0;
                    foreach (byte[] array in listOfBytes)
                    {
                        array.CopyTo(memStreamArray, iCopyIndex);
                        iCopyIndex+=array.Length;
                    }

                    ValbezoDebug.Log("[Save] Arrays concatenated");
                    stream = new MemoryStream(memStreamArray);

                }
                else
                {
                    if (!File.Exists(path))
                    {
                        return ESaveValbezoError.FileNotExist;
                    }
                    stream = File.Open(path, FileMode.Open);
                    }

                ReadObject<T>(ref output, stream);
            }
            catch (System.Exception e)
            {
                // Exceptions, including a type refused by the binder, are logged and end as
                // FileNotExist, the same code as a missing save.
                ValbezoDebug.LogError("[Save] An exception occurred while loading data: " + e.Message);
                success = false;
            }

            if (success)
            {
                // A deserialization that succeeds but yields null is also reported as no save.
                if (output != null)
                {
                    ValbezoDebug.Log("[Save] Successfully loaded save data.");
                    loadedData = output;
                    return ESaveValbezoError.NoError;
                }
            }

            ValbezoDebug.LogError("[Save] Could not load data.");
            return ESaveValbezoError.FileNotExist;
        }

        /// <summary>
        /// File storage deletes the file. PlayerPrefs storage overwrites only the first chunk key
        /// with an empty string and leaves the later keys in place.
        /// </summary>
        public static ESaveValbezoError	CleanSave()
        {
            if (!bUsePlayerPref)
            {
                File.Delete(currentFilePath);
            }
            else
            {
                PlayerPrefs.SetString(GetSavePlayerPrefName(0), string.Empty);
                PlayerPrefs.Save();
            }
            return ESaveValbezoError.NoError;
        }
    }

    /// <summary>
    /// Maps the type names recorded in saved data to types during deserialization, and throws
    /// SerializationException instead of returning a type it does not accept.
    /// </summary>
    public sealed class VersionDeserializationBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
            {
                System.Type typeToDeserialize = null;

                string executingAssemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;

                // The running assembly's full name is tried first, so saved types resolve to the
                // current assembly even when the recorded assembly name differs; the recorded
                // assembly is used only if that fails.
                typeToDeserialize = System.Type.GetType(string.Format("{0}, {1}", typeName, executingAssemblyName));

                if (typeToDeserialize == null)
                {
                    typeToDeserialize = System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
                }

                if (typeToDeserialize == null || !IsAllowedType(typeToDeserialize))
                {
                    throw new SerializationException("Type not allowed in save data: " + typeName + ", " + assemblyName);
                }

                return typeToDeserialize;
            }

            // Reached when either the assembly name or the type name is null or empty.
            throw new SerializationException("Missing type information in save data.");
        }

        /// <summary>
        /// Arrays are judged by their element type and generic types by each type argument,
        /// recursively. Delegates and the delegate serialization holder are refused, and the type
        /// itself must come from this assembly or from the one defining object. Example: int[]
        /// passes because int is in the same assembly as object.
        /// </summary>
        private static bool IsAllowedType(System.Type type)
        {
            if (type.IsArray)
            {
                return IsAllowedType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (System.Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowedType(argument))
                    {
                        return false;
                    }
                }
            }
            if (typeof(System.Delegate).IsAssignableFrom(type) || type.FullName == "System.DelegateSerializationHolder")
            {
                return false;
            }
            System.Reflection.Assembly assembly = type.Assembly;
            return assembly == System.Reflection.Assembly.GetExecutingAssembly() || assembly == typeof(object).Assembly;
        }
    }
}
