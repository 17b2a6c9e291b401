// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage (the Xbox storage device selector), which no
// registry serves. The one storage device is a folder on this machine: a container is the folder
// <RootFolder>/<container name>, and its files are real files there.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>Where the containers live; tests may point it elsewhere.</summary>
        public static string RootFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames");

        private static readonly StorageDevice device = new StorageDevice();

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>Selects the one device at once and calls the callback.</summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedAsyncResult(state, device);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedAsyncResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(RootFolder, displayName);
            Directory.CreateDirectory(folder);
            IAsyncResult result = new CompletedAsyncResult(state, new StorageContainer(folder));
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedAsyncResult)result).Value;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public void Dispose()
        {
        }
    }
}
