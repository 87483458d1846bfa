// Stand-in for Google.Cloud.Firestore: the cloud database is a folder on this machine
// (FirebaseStandIn.Root/firestore/PROJECT/COLLECTION/ID.json), so what is added can be listed,
// queried, updated and deleted again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Google.Cloud.Firestore
{
    public sealed class FirestoreDb
    {
        FirestoreDb(string projectId)
        {
            ProjectId = projectId;
        }

        public string ProjectId { get; }

        internal string Folder => Path.Combine(Firebase.FirebaseStandIn.Root, "firestore", ProjectId);

        /// <summary>
        /// A null project id becomes "default" here, whereas the real Create detects the project
        /// from the environment.
        /// </summary>
        public static FirestoreDb Create(string projectId = null) => new FirestoreDb(projectId ?? "default");

        public CollectionReference Collection(string path) => new CollectionReference(this, path);

        internal static readonly object Gate = new object();
    }

    public class Query
    {
        readonly List<(string field, JToken value)> filters;

        internal Query(CollectionReference collection, List<(string, JToken)> filters)
        {
            Collection = collection ?? (CollectionReference)this;
            this.filters = filters;
        }

        internal CollectionReference Collection { get; }

        public Query WhereEqualTo(string path, object value)
        {
            var all = new List<(string, JToken)>(filters) { (path, value == null ? JValue.CreateNull() : JToken.FromObject(value)) };
            return new Query(Collection, all);
        }

        public Task<QuerySnapshot> GetSnapshotAsync()
        {
            var docs = new List<DocumentSnapshot>();
            lock (FirestoreDb.Gate)
            {
                var folder = Collection.FolderPath;
                if (Directory.Exists(folder))
                {
                    foreach (var file in Directory.GetFiles(folder, "*.json").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
                    {
                        var data = JObject.Parse(File.ReadAllText(file));
                        // Each filter path is looked up as one top-level key, so a dotted path
                        // does not reach a nested field as it would in Firestore.
                        if (filters.All(f => data.TryGetValue(f.field, out var v) && Same(v, f.value)))
                            docs.Add(new DocumentSnapshot(Collection.Document(Path.GetFileNameWithoutExtension(file)), data));
                    }
                }
            }
            return Task.FromResult(new QuerySnapshot(docs));
        }

        static bool Same(JToken a, JToken b)
        {
            if (a is JValue va && b is JValue vb && va.Value != null && vb.Value != null && IsNumber(va) && IsNumber(vb))
                return Convert.ToDouble(va.Value) == Convert.ToDouble(vb.Value);
            return JToken.DeepEquals(a, b);
        }

        static bool IsNumber(JValue v) => v.Type == JTokenType.Integer || v.Type == JTokenType.Float;
    }

    public class CollectionReference : Query
    {
        internal CollectionReference(FirestoreDb db, string id) : base(null, new List<(string, JToken)>())
        {
            Database = db;
            Id = id;
        }

        public FirestoreDb Database { get; }

        public string Id { get; }

        internal string FolderPath => Path.Combine(Database.Folder, Id);

        public DocumentReference Document(string documentId) => new DocumentReference(this, documentId);

        public Task<DocumentReference> AddAsync(object documentData)
        {
            var doc = Document(NewId());
            doc.Write(ToFields(documentData));
            return Task.FromResult(doc);
        }

        internal static JObject ToFields(object data)
        {
            if (data is JObject j)
                return (JObject)j.DeepClone();
            // Objects go through Json.NET's default serializer, so property names and types follow
            // Json.NET rules rather than the real library's [FirestoreData] and
            // [FirestoreProperty] mapping.
            return JObject.FromObject(data, JsonSerializer.CreateDefault());
        }

        static readonly Random random = new Random();

        static string NewId()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            lock (random)
                return new string(Enumerable.Range(0, 20).Select(_ => chars[random.Next(chars.Length)]).ToArray());
        }
    }

    public class DocumentReference
    {
        internal DocumentReference(CollectionReference parent, string id)
        {
            Parent = parent;
            Id = id;
        }

        public CollectionReference Parent { get; }

        public string Id { get; }

        internal string FilePath => Path.Combine(Parent.FolderPath, Id + ".json");

        internal void Write(JObject data)
        {
            lock (FirestoreDb.Gate)
            {
                Directory.CreateDirectory(Parent.FolderPath);
                File.WriteAllText(FilePath, data.ToString(Formatting.Indented));
            }
        }

        public Task<WriteResult> SetAsync(object documentData)
        {
            Write(CollectionReference.ToFields(documentData));
            return Task.FromResult(new WriteResult(DateTime.UtcNow));
        }

        /// <summary>Changes the given fields of an existing document (fails if there is none).</summary>
        public Task<WriteResult> UpdateAsync(IDictionary<string, object> updates)
        {
            lock (FirestoreDb.Gate)
            {
                if (!File.Exists(FilePath))
                    return Task.FromException<WriteResult>(new InvalidOperationException("NotFound: No document to update: " + Parent.Id + "/" + Id));
                var data = JObject.Parse(File.ReadAllText(FilePath));
                foreach (var kv in updates)
                    data[kv.Key] = kv.Value == null ? JValue.CreateNull() : JToken.FromObject(kv.Value);
                Write(data);
            }
            return Task.FromResult(new WriteResult(DateTime.UtcNow));
        }

        public Task<WriteResult> DeleteAsync()
        {
            lock (FirestoreDb.Gate)
            {
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
            }
            return Task.FromResult(new WriteResult(DateTime.UtcNow));
        }

        public Task<DocumentSnapshot> GetSnapshotAsync()
        {
            lock (FirestoreDb.Gate)
            {
                var data = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : null;
                return Task.FromResult(new DocumentSnapshot(this, data));
            }
        }
    }

    public sealed class QuerySnapshot
    {
        internal QuerySnapshot(IReadOnlyList<DocumentSnapshot> documents)
        {
            Documents = documents;
        }

        public IReadOnlyList<DocumentSnapshot> Documents { get; }

        public int Count => Documents.Count;
    }

    public sealed class DocumentSnapshot
    {
        readonly JObject data;

        internal DocumentSnapshot(DocumentReference reference, JObject data)
        {
            Reference = reference;
            this.data = data;
        }

        public DocumentReference Reference { get; }

        public string Id => Reference.Id;

        public bool Exists => data != null;

        /// <summary>The value of the field, converted to T; fails when the document has no such field.</summary>
        public T GetValue<T>(string path)
        {
            if (data == null || !data.TryGetValue(path, out var token))
                throw new InvalidOperationException("Field " + path + " not found in document " + Id);
            if (typeof(T) == typeof(object))
                return (T)(token is JValue v ? v.Value : token.ToObject<object>());
            return token.ToObject<T>();
        }

        public bool TryGetValue<T>(string path, out T value)
        {
            if (data != null && data.TryGetValue(path, out var token))
            {
                value = token.ToObject<T>();
                return true;
            }
            value = default(T);
            return false;
        }

        public Dictionary<string, object> ToDictionary() => data?.ToObject<Dictionary<string, object>>();
    }

    public sealed class WriteResult
    {
        internal WriteResult(DateTime updateTime)
        {
            // UpdateTime is the local clock as a DateTime, where the real WriteResult carries a
            // server Timestamp.
            UpdateTime = updateTime;
        }

        public DateTime UpdateTime { get; }
    }
}
