using System.IO;
using UnityEngine;

namespace Uno
{
// Class loads and saves JSON data
    public static class Data
    {
        // Fills the value from the JSON text resource at path
        public static void LoadResource<T>(string path, ref T value)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.LogError("Data resource not found: " + path);
                return;
            }
            value = JsonUtility.FromJson<T>(asset.text);
        }

        // Writes the value as JSON under the streaming assets folder
        public static void SaveStreamingAssets<T>(string path, ref T value)
        {
            string file = Path.Combine(Application.streamingAssetsPath, path + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonUtility.ToJson(value, true));
        }
    }
} // end of namespace Uno
