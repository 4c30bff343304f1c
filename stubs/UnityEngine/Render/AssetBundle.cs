// Stand-in for UnityEngine.AssetBundle (Unity engine): an existing file opens as a bundle whose assets are what the host registered under "<bundle file name>/<asset name>".
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        string Key(string assetName) => name + "/" + assetName;

        public static AssetBundle LoadFromFile(string path)
        {
            if (File.Exists(path)) return new AssetBundle { name = Path.GetFileName(path) };
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public bool Contains(string assetName) => Resources.Load(Key(assetName)) != null;
        public T LoadAsset<T>(string assetName) where T : Object => Resources.Load<T>(Key(assetName));
        public T[] LoadAllAssets<T>() where T : Object =>
            Resources.assets.Where(kv => kv.Key.StartsWith(name + "/") && kv.Value is T && kv.Value).Select(kv => (T)kv.Value).ToArray();
    }
}
