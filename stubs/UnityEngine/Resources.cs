// Unity engine stand-in: Resources.Load and TextAsset, read from the output's Resources folder.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        // <base>/Resources/<path>.<any extension>, or null when there is none.
        public static Object Load(string path)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            var options = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive };
            var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*", options).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(full), StringComparison.OrdinalIgnoreCase));
            if (file == null)
                return null;
            // Any matching file comes back as a TextAsset, whatever its extension. Unity returns
            // the asset's own type, such as a Texture2D for an image.
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}
