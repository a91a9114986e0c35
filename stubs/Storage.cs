// Stand-in for the console's storage service (Microsoft.Xna.Framework.Storage): the save device is a
// folder, XNA_STORAGE_ROOT or else one under the user's local application data, and each container
// a folder inside it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A save device: a folder on this machine that stays connected while it exists.
    /// </summary>
    public sealed class StorageDevice
    {
        private string root;

        internal StorageDevice(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        internal static string DefaultRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "XnaStorage");
                }
                return root;
            }
        }

        public bool IsConnected
        {
            get { return Directory.Exists(root); }
        }

        /// <summary>
        /// Opens the folder root/titleName, creating it when it is missing.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(root, titleName));
        }
    }

    /// <summary>
    /// One title's folder on a save device.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private string path;
        private bool isDisposed;

        internal StorageContainer(string path)
        {
            this.path = path;
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// The game's own folder, where Content/ is.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar); }
        }

        public string Path
        {
            get { return path; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
