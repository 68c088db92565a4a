/*
 * Writes a Data snapshot of the game's profiles as JSON to Profiles.sav in the persistent data
 * folder and reads it back; Load gives null when no save exists.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using UnityEngine;

namespace Settings
{
    public static class SaveManager
    {
        static string path = Application.persistentDataPath + "/Profiles.sav";

        public static void Save(Game.GameData gameData)
        {
            Data data = new Data();
            data.Init(gameData);

            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Data));

            // FileMode.Create truncates any existing file, so each save replaces the whole file.
            using(FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                serializer.WriteObject(stream, data);
                stream.Close();
            }
        }

        public static Data Load()
        {
            if (File.Exists(path))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Data));

                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // A malformed file makes ReadObject throw, and nothing here catches it.
                    Data data = (Data)serializer.ReadObject(stream);
                    stream.Close();
                    return data;
                }
            }

            return null;
        }
    }
}
