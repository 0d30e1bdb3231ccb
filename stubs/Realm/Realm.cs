// Replacement for the Realm .NET database (package Realm): the members the app calls, over a small
// object store that every GetInstance of one file shares in the process and that is saved as JSON
// after each write. The file is default.realm.json in the app's data folder (env VALMERIO_DATA_DIR,
// else LocalApplicationData/ValmeRio) and keeps the schema version, so the migration callback runs
// when a file written under an older version is opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Realms
{
    /// <summary>
    /// Base of the stored classes; their public properties are stored under their JSON names.
    /// </summary>
    public abstract class RealmObject
    {
        [JsonIgnore]
        public bool IsManaged => Realm != null;

        [JsonIgnore]
        public Realm Realm { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    public sealed class PreserveAttribute : Attribute
    {
    }

    public class RealmConfiguration
    {
        public delegate void MigrationCallbackDelegate(Migration migration, ulong oldSchemaVersion);

        public RealmConfiguration()
        {
            var folder = Environment.GetEnvironmentVariable("VALMERIO_DATA_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ValmeRio");
            }
            DatabasePath = Path.Combine(folder, "default.realm.json");
        }

        internal string DatabasePath { get; }

        public ulong SchemaVersion { get; set; }

        public MigrationCallbackDelegate MigrationCallback { get; set; }
    }

    public sealed class Migration
    {
        internal Migration(Realm realm)
        {
            NewRealm = realm;
        }

        public Realm NewRealm { get; }
    }

    /// <summary>
    /// Commit saves the store; there is no rollback.
    /// </summary>
    public sealed class Transaction : IDisposable
    {
        private readonly Realm mRealm;

        internal Transaction(Realm realm)
        {
            mRealm = realm;
        }

        public void Commit()
        {
            mRealm.Save();
        }

        public void Dispose()
        {
        }
    }

    public sealed class Realm
    {
        private static readonly Dictionary<string, Realm> sOpen = new Dictionary<string, Realm>();

        private readonly string mPath;
        // Stored objects by class name, as read from the file; a class is read on first use.
        private readonly JObject mStored = new JObject();
        private readonly Dictionary<Type, IList> mObjects = new Dictionary<Type, IList>();
        private ulong mSchemaVersion;
        private bool mExists;

        private Realm(string path)
        {
            mPath = path;
            mExists = File.Exists(path);
            if (mExists)
            {
                var file = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                mSchemaVersion = file.Value<ulong>("schemaVersion");
                mStored = (JObject)file["objects"];
            }
        }

        public static Realm GetInstance(RealmConfiguration config)
        {
            lock (sOpen)
            {
                if (!sOpen.TryGetValue(config.DatabasePath, out var realm))
                {
                    realm = new Realm(config.DatabasePath);
                    sOpen[config.DatabasePath] = realm;
                }

                // A new file just takes the version; an older one is migrated first.
                if (realm.mSchemaVersion < config.SchemaVersion)
                {
                    var oldVersion = realm.mSchemaVersion;
                    realm.mSchemaVersion = config.SchemaVersion;
                    if (realm.mExists)
                    {
                        config.MigrationCallback?.Invoke(new Migration(realm), oldVersion);
                    }
                    realm.Save();
                }

                return realm;
            }
        }

        /// <summary>
        /// A snapshot of the stored objects of T; the objects themselves are the live ones.
        /// </summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (mObjects)
            {
                return ((List<T>)Objects(typeof(T))).ToList().AsQueryable();
            }
        }

        /// <summary>
        /// An object already in this store is left as it is.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            lock (mObjects)
            {
                if (obj.Realm != this)
                {
                    Objects(obj.GetType()).Add(obj);
                    obj.Realm = this;
                }
                return obj;
            }
        }

        public void Remove(RealmObject obj)
        {
            lock (mObjects)
            {
                Objects(obj.GetType()).Remove(obj);
                obj.Realm = null;
            }
        }

        /// <summary>
        /// Runs the action, then saves every object of the store, so changes made to stored objects
        /// inside the action are kept.
        /// </summary>
        public void Write(Action action)
        {
            action();
            Save();
        }

        public Transaction BeginWrite()
        {
            return new Transaction(this);
        }

        internal void Save()
        {
            lock (mObjects)
            {
                foreach (var pair in mObjects)
                {
                    mStored[pair.Key.Name] = JArray.FromObject(pair.Value);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(mPath));
                File.WriteAllText(mPath, JsonConvert.SerializeObject(new { schemaVersion = mSchemaVersion, objects = mStored }, Formatting.Indented));
                mExists = true;
            }
        }

        private IList Objects(Type type)
        {
            if (!mObjects.TryGetValue(type, out var list))
            {
                var listType = typeof(List<>).MakeGenericType(type);
                list = (IList)(mStored[type.Name]?.ToObject(listType) ?? Activator.CreateInstance(listType));
                foreach (RealmObject obj in list)
                {
                    obj.Realm = this;
                }
                mObjects[type] = list;
            }
            return list;
        }
    }
}

namespace Realms.Sync
{
    // The app imports this namespace but uses nothing from it; a namespace needs one type to exist.
    internal static class SyncNamespace
    {
    }
}
