// Stand-in for Windows.Storage: the app's local folder and local settings on a folder of this
// machine, kept across runs. The folder is the setting RENDARA_APPDATA (default: RendaRa under the
// user's local application data); the settings live in settings.json beside the local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum ApplicationDataCreateDisposition { Always, Existing }
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }
    public enum StorageDeleteOption { Default, PermanentDelete }
    public enum FileAccessMode { Read, ReadWrite }

    public sealed class ApplicationData
    {
        private static ApplicationData current;
        private readonly string root;
        private ApplicationDataContainer localSettings;

        private ApplicationData(string root) { this.root = root; }

        public static ApplicationData Current
        {
            get
            {
                if (current == null)
                {
                    var root = Environment.GetEnvironmentVariable("RENDARA_APPDATA");
                    if (string.IsNullOrEmpty(root)) root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RendaRa");
                    current = new ApplicationData(root);
                }
                return current;
            }
        }

        public StorageFolder LocalFolder
        {
            get { return new StorageFolder(Directory.CreateDirectory(Path.Combine(root, "LocalState")).FullName); }
        }

        public ApplicationDataContainer LocalSettings
        {
            get
            {
                if (localSettings == null) localSettings = ApplicationDataContainer.Load(Path.Combine(root, "settings.json"));
                return localSettings;
            }
        }
    }

    /// <summary>Values and sub-containers; every change is written to the settings file at once.</summary>
    public sealed class ApplicationDataContainer
    {
        private readonly string file;
        private readonly ApplicationDataContainer rootContainer;
        private readonly Dictionary<string, ApplicationDataContainer> containers = new Dictionary<string, ApplicationDataContainer>();

        private ApplicationDataContainer(string file, ApplicationDataContainer rootContainer)
        {
            this.file = file;
            this.rootContainer = rootContainer ?? this;
            Values = new PropertySet(this.rootContainer.Save);
        }

        public PropertySet Values { get; private set; }

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            if (!containers.ContainsKey(name))
            {
                if (disposition == ApplicationDataCreateDisposition.Existing) throw new KeyNotFoundException(name);
                containers[name] = new ApplicationDataContainer(file, rootContainer);
                rootContainer.Save();
            }
            return containers[name];
        }

        public void DeleteContainer(string name)
        {
            containers.Remove(name);
            rootContainer.Save();
        }

        internal static ApplicationDataContainer Load(string file)
        {
            var c = new ApplicationDataContainer(file, null);
            if (File.Exists(file))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file))) c.Read(doc.RootElement);
            }
            return c;
        }

        private void Read(JsonElement e)
        {
            foreach (var p in e.GetProperty("values").EnumerateObject()) Values.Set(p.Name, ToValue(p.Value));
            foreach (var p in e.GetProperty("containers").EnumerateObject())
            {
                var c = new ApplicationDataContainer(file, rootContainer);
                c.Read(p.Value);
                containers[p.Name] = c;
            }
        }

        private static object ToValue(JsonElement v)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                // After a reload a number comes back as int, then long, then double, whichever
                // fits first, so a stored float or byte returns as another type; WinRT keeps the
                // stored type.
                case JsonValueKind.Number: return v.TryGetInt32(out var i) ? (object)i : v.TryGetInt64(out var l) ? (object)l : v.GetDouble();
                // Anything else, for example a DateTimeOffset or Guid that was written out as JSON
                // text, comes back as a string here.
                default: return v.GetString();
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(ToTree()));
        }

        private Dictionary<string, object> ToTree()
        {
            return new Dictionary<string, object>
            {
                { "values", Values.ToDictionary(kv => kv.Key, kv => kv.Value) },
                { "containers", containers.ToDictionary(kv => kv.Key, kv => (object)kv.Value.ToTree()) },
            };
        }
    }

    /// <summary>As in WinRT, reading a missing key gives null.</summary>
    public sealed class PropertySet : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Action changed;
        internal PropertySet(Action changed) { this.changed = changed; }

        public ICollection<string> Keys { get { return values.Keys; } }

        public object this[string key]
        {
            get { object v; return values.TryGetValue(key, out v) ? v : null; }
            set { values[key] = value; changed(); }
        }

        public bool Remove(string key)
        {
            var removed = values.Remove(key);
            changed();
            return removed;
        }

        internal void Set(string key, object value) { values[key] = value; }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return values.GetEnumerator(); }
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() { return values.GetEnumerator(); }
    }

    public interface IStorageFolder
    {
        IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options);
        IAsyncOperation<StorageFile> GetFileAsync(string name);
        IAsyncAction DeleteAsync(StorageDeleteOption option);
    }

    public sealed class StorageFolder : IStorageFolder
    {
        public StorageFolder(string path) { Path = path; }
        public string Path { get; private set; }

        public IAsyncOperation<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
        {
            var path = global::System.IO.Path.Combine(Path, desiredName);
            if (options == CreationCollisionOption.ReplaceExisting && Directory.Exists(path)) Directory.Delete(path, true);
            // FailIfExists throws at the call here, before any operation is returned, while WinRT
            // fails the returned operation. GenerateUniqueName opens the existing folder instead
            // of picking a new name.
            if (options == CreationCollisionOption.FailIfExists && Directory.Exists(path)) throw new IOException(path + " exists");
            return AsyncInfo.From(Task.FromResult(new StorageFolder(Directory.CreateDirectory(path).FullName)));
        }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            var path = global::System.IO.Path.Combine(Path, desiredName);
            if (options == CreationCollisionOption.FailIfExists && File.Exists(path)) throw new IOException(path + " exists");
            // GenerateUniqueName acts like OpenIfExists here and returns the existing file, where
            // WinRT would choose a new name; only ReplaceExisting empties an existing file.
            if (options == CreationCollisionOption.ReplaceExisting || !File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
            return AsyncInfo.From(Task.FromResult(new StorageFile(path)));
        }

        /// <summary>Throws FileNotFoundException for a missing file.</summary>
        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            var path = global::System.IO.Path.Combine(Path, name);
            if (!File.Exists(path)) return AsyncInfo.From(Task.FromException<StorageFile>(new FileNotFoundException(path)));
            return AsyncInfo.From(Task.FromResult(new StorageFile(path)));
        }

        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            if (Directory.Exists(Path)) Directory.Delete(Path, true);
            return AsyncInfo.From(Task.CompletedTask);
        }
    }

    public sealed class StorageFile
    {
        public StorageFile(string path) { Path = path; }
        public string Path { get; private set; }

        public IAsyncOperation<IRandomAccessStream> OpenReadAsync() { return OpenAsync(FileAccessMode.Read); }

        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            Stream s = accessMode == FileAccessMode.Read ? File.OpenRead(Path) : File.Open(Path, FileMode.OpenOrCreate);
            return AsyncInfo.From(Task.FromResult((IRandomAccessStream)new StreamAdapter(s)));
        }
    }

    public static class FileIO
    {
        public static IAsyncAction WriteTextAsync(StorageFile file, string contents) { return AsyncInfo.From(File.WriteAllTextAsync(file.Path, contents)); }
        public static IAsyncAction WriteBytesAsync(StorageFile file, byte[] buffer) { return AsyncInfo.From(File.WriteAllBytesAsync(file.Path, buffer)); }
    }
}
