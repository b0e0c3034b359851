// Stand-in for the game server: the recording share's account link (Lobi) and the shop's ticket details.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The key the server encrypts a user's external id with for the recording service (one per server run).</summary>
        readonly byte[] _lobiKey = RandomNumberGenerator.GetBytes(32);

        public partial class User
        {
            /// <summary>How often the recording share was opened (/lobi/playlog), and when last.</summary>
            public int LobiPlays;
            public DateTime LobiLastPlay;
        }

        partial void AddDebugRoutes()
        {
            _routes["/lobi/playlog"] = (user, req) =>
            {
                user.LobiPlays++;
                user.LobiLastPlay = DateTime.UtcNow;
                return new Dictionary<string, object>();
            };
            // The user's id as the recording service's external id: AES-CBC under the server's key with a fresh IV, both base64.
            _routes["/lobi/encexid"] = (user, req) =>
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Key = _lobiKey;
                    aes.GenerateIV();
                    byte[] id = Encoding.UTF8.GetBytes(user.Id.ToString());
                    return new Dictionary<string, object>
                    {
                        ["encryptedExternalID"] = Convert.ToBase64String(aes.EncryptCbc(id, aes.IV)),
                        ["IV"] = Convert.ToBase64String(aes.IV),
                    };
                }
            };
            // The details of the tickets the store reports by amenity label; the server sells no ticket, so a label it does not
            // know is left out of the array (the client's result is a bare array).
            _routes["/shop/tickets"] = (user, req) =>
            {
                var tickets = new List<object>();
                if (req.ValueKind == JsonValueKind.Object && req.TryGetProperty("amenity_labels", out JsonElement labels) && labels.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement label in labels.EnumerateArray())
                        if (ShopTickets.TryGetValue(label.ToString(), out var ticket)) tickets.Add(ticket);
                return tickets;
            };
        }

        /// <summary>The tickets the server knows by amenity label: none is sold.</summary>
        static readonly Dictionary<string, Dictionary<string, object>> ShopTickets = new Dictionary<string, Dictionary<string, object>>();
    }
}
