// Stand-in for what the payment and moderation libraries keep on the device: kept in a file under Application.persistentDataPath;
// and for the payment service's migration records, which every device reaches: a file beside the data folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace DeviceStandIn
{
    /// <summary>The libraries' data on this device; <see cref="Current"/> reads it from the data folder, <see cref="Save"/> writes it back.</summary>
    public sealed class DeviceState
    {
        private const string FileName = "gamelib_device.json";
        private static DeviceState current;
        private static string currentPath;

        public string Uuid { get; set; }
        public string SigningKey { get; set; }
        public bool PaymentAuthorized { get; set; }
        public bool ModerationAuthorized { get; set; }
        public string Xuid { get; set; }
        public string XAppId { get; set; }
        public string ModerationXuid { get; set; }
        public string ModerationXAppId { get; set; }
        public int AgeGroup { get; set; }
        public string Birthday { get; set; } = string.Empty;
        public string MigrationCode { get; set; }
        public string MigrationPasswordHash { get; set; }
        public string MigrationToken { get; set; }
        public string MigrationSource { get; set; }
        public Dictionary<string, string> MigrationAccounts { get; set; } = new Dictionary<string, string>();
        public bool AlertPurchase { get; set; }
        public double ThresholdAmount { get; set; }

        public static DeviceState Current
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FileName);
                if (current == null || currentPath != path)
                {
                    currentPath = path;
                    current = File.Exists(path) ? JsonSerializer.Deserialize<DeviceState>(File.ReadAllText(path)) : new DeviceState();
                }
                return current;
            }
        }

        /// <summary>Drops what is held in memory (the file stays); the next use reads the data folder again.</summary>
        public static void Forget()
        {
            current = null;
            currentPath = null;
        }

        public void Save()
        {
            File.WriteAllText(currentPath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>The device's UUID, issued when a library first authorises and kept until authorisation is reset.</summary>
        public string EnsureUuid()
        {
            if (string.IsNullOrEmpty(Uuid))
            {
                Uuid = Guid.NewGuid().ToString();
                SigningKey = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            }
            return Uuid;
        }

        /// <summary>The X-UID the authorisation server gives this UUID: nine digits, derived from the UUID so it never changes for it.</summary>
        public static string XuidOf(string uuid)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(uuid));
            uint n = BitConverter.ToUInt32(hash, 0);
            return (100000000 + n % 900000000).ToString();
        }

        /// <summary>Signature of a request body with the key issued at authorisation (base64 HMAC-SHA256); empty before it.</summary>
        public string Sign(string data)
        {
            if (string.IsNullOrEmpty(SigningKey)) return string.Empty;
            using (HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(SigningKey)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data ?? string.Empty)));
        }

        public static string Hash(string secret)
            => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(secret ?? string.Empty)));

        /// <summary>True when the service gave this device's account to another device (its key is no longer the account's).</summary>
        public bool Moved => MigrationService.Load().Keys.TryGetValue(Uuid ?? string.Empty, out string key) && key != SigningKey;
    }

    /// <summary>
    /// The payment service's migration records, which every device reaches: a file beside the data folders (the parent of
    /// the data folder), holding each issued code with its account and password hash, and the current key of each
    /// account that has moved.
    /// </summary>
    public sealed class MigrationService
    {
        public sealed class Record
        {
            public string Uuid { get; set; }
            public string PasswordHash { get; set; }
        }

        public Dictionary<string, Record> Codes { get; set; } = new Dictionary<string, Record>();
        public Dictionary<string, string> Keys { get; set; } = new Dictionary<string, string>();

        private static string FilePath => Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(Application.persistentDataPath))), "gamelib_service.json");

        public static MigrationService Load()
            => File.Exists(FilePath) ? JsonSerializer.Deserialize<MigrationService>(File.ReadAllText(FilePath)) : new MigrationService();

        public void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
    }
}
