// Stand-in for Firebase.Auth (FirebaseAuthentication.net; not served here): accounts kept on this
// machine (FirebaseStandIn.Root/auth/<api key>.json, passwords salted and hashed). Creating an
// account for a taken address, signing in with an unknown address or a wrong password is refused
// with a FirebaseAuthException, as the service does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Firebase.Auth
{
    public class FirebaseConfig
    {
        public FirebaseConfig(string apiKey)
        {
            ApiKey = apiKey;
        }

        public string ApiKey { get; set; }
    }

    public class User
    {
        public string LocalId { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
    }

    public class FirebaseAuthLink
    {
        public string FirebaseToken { get; set; }
        public User User { get; set; }
    }

    public enum AuthErrorReason
    {
        Undefined,
        InvalidEmailAddress,
        MissingPassword,
        WeakPassword,
        EmailExists,
        UnknownEmailAddress,
        WrongPassword
    }

    public class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(AuthErrorReason reason) : base("Exception occured while authenticating. Reason: " + reason)
        {
            Reason = reason;
        }

        public AuthErrorReason Reason { get; }
    }

    public class FirebaseAuthProvider
    {
        static readonly object gate = new object();

        class Account
        {
            public string LocalId { get; set; }
            public string Email { get; set; }
            public string DisplayName { get; set; }
            public string Salt { get; set; }
            public string Hash { get; set; }
        }

        public FirebaseAuthProvider(FirebaseConfig authConfig)
        {
            AuthConfig = authConfig;
        }

        public FirebaseConfig AuthConfig { get; }

        string AccountsFile => Path.Combine(FirebaseStandIn.Root, "auth", string.Concat((AuthConfig?.ApiKey ?? "").Split(Path.GetInvalidFileNameChars())) + ".json");

        /// <summary>
        /// The sendVerificationEmail argument is ignored here, so no mail goes out, whereas the
        /// library has the service send a verification mail for the new account when it is true.
        /// </summary>
        public Task<FirebaseAuthLink> CreateUserWithEmailAndPasswordAsync(string email, string password, string displayName = "", bool sendVerificationEmail = false)
        {
            return Run(() =>
            {
                Check(email, password);
                if (password.Length < 6)
                    throw new FirebaseAuthException(AuthErrorReason.WeakPassword);
                var accounts = Load();
                string key = email.Trim().ToLowerInvariant();
                if (accounts.ContainsKey(key))
                    throw new FirebaseAuthException(AuthErrorReason.EmailExists);
                byte[] salt = new byte[16];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(salt);
                var account = new Account
                {
                    LocalId = Guid.NewGuid().ToString("N"),
                    Email = email.Trim(),
                    DisplayName = displayName,
                    Salt = Convert.ToBase64String(salt),
                    Hash = Hash(password, salt)
                };
                accounts[key] = account;
                Save(accounts);
                return Link(account);
            });
        }

        public Task<FirebaseAuthLink> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            return Run(() =>
            {
                Check(email, password);
                if (!Load().TryGetValue(email.Trim().ToLowerInvariant(), out var account))
                    throw new FirebaseAuthException(AuthErrorReason.UnknownEmailAddress);
                if (Hash(password, Convert.FromBase64String(account.Salt)) != account.Hash)
                    throw new FirebaseAuthException(AuthErrorReason.WrongPassword);
                return Link(account);
            });
        }

        static Task<FirebaseAuthLink> Run(Func<FirebaseAuthLink> work)
        {
            try
            {
                lock (gate)
                    return Task.FromResult(work());
            }
            catch (Exception e)
            {
                return Task.FromException<FirebaseAuthLink>(e);
            }
        }

        static void Check(string email, string password)
        {
            if (string.IsNullOrWhiteSpace(email) || email.IndexOf('@') <= 0 || email.IndexOf('@') == email.Length - 1)
                throw new FirebaseAuthException(AuthErrorReason.InvalidEmailAddress);
            if (string.IsNullOrEmpty(password))
                throw new FirebaseAuthException(AuthErrorReason.MissingPassword);
        }

        static string Hash(string password, byte[] salt)
        {
            using (var kdf = new Rfc2898DeriveBytes(password, salt, 10000))
                return Convert.ToBase64String(kdf.GetBytes(32));
        }

        /// <summary>
        /// FirebaseToken is a fresh random hex string on each sign-in in this stub, not the signed
        /// ID token the service returns, and no refresh token or expiry comes with it.
        /// </summary>
        static FirebaseAuthLink Link(Account account) => new FirebaseAuthLink
        {
            FirebaseToken = Guid.NewGuid().ToString("N"),
            User = new User { LocalId = account.LocalId, Email = account.Email, DisplayName = account.DisplayName }
        };

        Dictionary<string, Account> Load()
        {
            return File.Exists(AccountsFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, Account>>(File.ReadAllText(AccountsFile)) ?? new Dictionary<string, Account>()
                : new Dictionary<string, Account>();
        }

        void Save(Dictionary<string, Account> accounts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AccountsFile));
            File.WriteAllText(AccountsFile, JsonConvert.SerializeObject(accounts, Formatting.Indented));
        }
    }
}
