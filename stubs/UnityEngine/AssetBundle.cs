// Stand-in for Unity's AssetBundle. A bundle file here is a zip archive whose entries are its
// assets, found by file name without extension (any case); a text or bytes entry loads as a
// TextAsset, other assets are not available and load as null.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        byte[] archive;

        internal static AssetBundle FromBytes(byte[] data, string path)
        {
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read)) { }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The asset bundle '" + path + "' can't be loaded: it is not a bundle archive.");
                return null;
            }
            return new AssetBundle { archive = data, name = Path.GetFileNameWithoutExtension(path ?? "") };
        }

        public static AssetBundle CreateFromFile(string path)
        {
            string file = WWW.FilePath(path);
            return File.Exists(file) ? FromBytes(File.ReadAllBytes(file), file) : null;
        }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        public Object Load(string name, Type type)
        {
            if (archive == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
            using (var zip = new ZipArchive(new MemoryStream(archive), ZipArchiveMode.Read))
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    string entry = e.FullName.Replace('\\', '/');
                    string ext = Path.GetExtension(entry).ToLowerInvariant();
                    if (!string.Equals(Path.ChangeExtension(entry, null), name, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(Path.GetFileNameWithoutExtension(entry), name, StringComparison.OrdinalIgnoreCase)) continue;
                    if (ext != ".txt" && ext != ".bytes" && ext != ".xml" && ext != ".json" && ext != ".csv") return null;
                    var bytes = new MemoryStream();
                    using (Stream s = e.Open()) s.CopyTo(bytes);
                    return new TextAsset(Path.GetFileNameWithoutExtension(entry), bytes.ToArray());
                }
            return null;
        }

        /// <summary>
        /// The argument is ignored: Unity with true also destroys the objects loaded from the
        /// bundle, while here TextAssets already loaded stay usable.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { archive = null; }
    }
}
