// Stand-in for UnityEngine.Resources and TextAsset: prefabs come from the host's factories, text from files under the Resources folder.
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object prefab = Engine.LoadPrefab(path);
            if (prefab != null) return prefab;
            // Only .txt files are read here; Unity also loads .json, .bytes and other text files
            // as TextAsset.
            string file = Path.Combine(Engine.ResourcesRoot, path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true, m_Progress = 1f }; }
    }
}
