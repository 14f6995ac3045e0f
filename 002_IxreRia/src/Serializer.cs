/*
 * Saves and loads objects as binary-formatter files, with both methods joining the given name to
 * the application's persistent data folder. Load returns null in three cases: the file is missing,
 * reading throws (the message and type are logged), or the stored object is not a T.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Serializer
{

    public static T Load<T>(string filename) where T : class
    {
        filename = Path.Combine(Application.persistentDataPath, filename);

        if (File.Exists(filename))
        {
            try
            {
                using (Stream stream = File.OpenRead(filename))
                {
                    var formatter = new BinaryFormatter();
                    // The as-cast gives null instead of throwing when the stored object's type
                    // differs from T, and that null is logged and returned.
                    T data = formatter.Deserialize(stream) as T;
                    Debug.Log(typeof(T) + " " + data);
                    return data;
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message + " " + typeof(T));
            }
        }
        return null;
    }

    public static void Save<T>(string filename, T data) where T : class
    {
        filename = Path.Combine(Application.persistentDataPath, filename);

        using (Stream stream = File.OpenWrite(filename))
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, data);
        }
    }

}
