// Stand-in for Firebase.Storage (FirebaseStorage.net; not served here): a bucket is a folder of
// this machine (FirebaseStandIn.Root/storage/<bucket>); PutAsync stores the stream's bytes under the
// child path, which can then be listed and downloaded again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public FirebaseStorage(string storageBucket)
        {
            StorageBucket = storageBucket;
        }

        public string StorageBucket { get; }

        /// <summary>The folder that holds this bucket's files.</summary>
        public string Folder => Path.Combine(FirebaseStandIn.Root, "storage", StorageBucket);

        public FirebaseStorageReference Child(string childRoot) => new FirebaseStorageReference(this, childRoot);

        /// <summary>The paths ("a/b/c") of every file stored in the bucket, sorted.</summary>
        public IReadOnlyList<string> ListFiles()
        {
            if (!Directory.Exists(Folder))
                return new string[0];
            return Directory.GetFiles(Folder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(Folder.Length + 1).Replace(Path.DirectorySeparatorChar, '/'))
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToList();
        }
    }

    public class FirebaseStorageReference
    {
        readonly FirebaseStorage storage;
        readonly List<string> children;

        internal FirebaseStorageReference(FirebaseStorage storage, string childRoot)
        {
            this.storage = storage;
            children = new List<string> { childRoot };
        }

        public FirebaseStorageReference Child(string name)
        {
            children.Add(name);
            return this;
        }

        string FullPath
        {
            get
            {
                if (children.Any(c => string.IsNullOrEmpty(c) || c == "." || c == ".." || c.IndexOfAny(new[] { '/', '\\' }) >= 0))
                    throw new FirebaseStorageException("Invalid object name: " + string.Join("/", children));
                return Path.Combine(new[] { storage.Folder }.Concat(children).ToArray());
            }
        }

        /// <summary>Stores the stream's bytes (read to its end) and gives the file's download URL.</summary>
        public async Task<string> PutAsync(Stream stream)
        {
            try
            {
                string path = FullPath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var file = new FileStream(path, FileMode.Create, FileAccess.Write))
                    await stream.CopyToAsync(file);
                return new Uri(path).AbsoluteUri;
            }
            catch (FirebaseStorageException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new FirebaseStorageException("Upload failed: " + e.Message, e);
            }
        }

        /// <summary>The download URL of the stored file; fails when there is none.</summary>
        public Task<string> GetDownloadUrlAsync()
        {
            try
            {
                string path = FullPath;
                if (!File.Exists(path))
                    throw new FirebaseStorageException("Object does not exist: " + string.Join("/", children));
                return Task.FromResult(new Uri(path).AbsoluteUri);
            }
            catch (Exception e)
            {
                return Task.FromException<string>(e);
            }
        }
    }

    public class FirebaseStorageException : Exception
    {
        public FirebaseStorageException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
