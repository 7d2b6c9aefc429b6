// Stand-in for the console's storage device: one device over a local folder (env DARTS_STORAGE),
// each container a real subfolder, so saves persist across restarts.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            if (string.IsNullOrEmpty(titleName))
                throw new ArgumentNullException("titleName");
            return new StorageContainer(Path.Combine(Root, titleName));
        }

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("DARTS_STORAGE");
                if (!string.IsNullOrEmpty(root))
                    return root;
                string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(data))
                    data = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".local", "share");
                return Path.Combine(data, "DartsArenaStorage");
            }
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Directory.CreateDirectory(path);
            Path = path;
        }

        public string Path { get; private set; }

        // Files are closed by their writers; nothing is held open here.
        public void Dispose()
        {
        }
    }
}
