// Stand-in for Photon Chat (a game's chat server, answered on this machine): channel messages go to the clients connected in this process and, when the host names a relay file (ChatClient.RelayFile), to those of the other processes that name the same file; private messages come back to this client, through Service; only the members the project calls.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToNameServer,
        ConnectedToNameServer,
        Authenticating,
        Authenticated,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class AuthenticationValues
    {
        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }

    public class ChatChannel
    {
        private readonly List<string> senders = new List<string>();
        public readonly List<object> Messages = new List<object>();

        public void ClearMessages()
        {
            senders.Clear();
            Messages.Clear();
        }

        internal void Add(string sender, object message)
        {
            senders.Add(sender);
            Messages.Add(message);
        }
    }

    /// <summary>A chat connection to the local chat server. Its answers wait until the game calls Service.</summary>
    public class ChatClient
    {
        private readonly IChatClientListener listener;
        private readonly Queue<Action> pending = new Queue<Action>();
        private readonly HashSet<string> friends = new HashSet<string>();
        private int status;
        private object statusMessage;

        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
        public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();

        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
        }

        public ChatState State { get; private set; }
        private string UserId { get; set; }

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected) return false;
            UserId = authValues != null ? authValues.UserId : null;
            relayRead = -1;
            SetState(ChatState.ConnectingToNameServer);
            pending.Enqueue(() =>
            {
                SetState(ChatState.ConnectedToNameServer);
                SetState(ChatState.Authenticating);
                SetState(ChatState.Authenticated);
                SetState(ChatState.ConnectingToFrontEnd);
                SetState(ChatState.ConnectedToFrontEnd);
                listener.OnConnected();
            });
            return true;
        }

        /// <summary>Delivers the answers that arrived since the last call.</summary>
        public void Service()
        {
            ReadRelay();
            for (int n = pending.Count; n > 0 && pending.Count > 0; n--) pending.Dequeue()();
        }

        /// <summary>The file the chat servers of several processes on this machine share (one line a published message:
        /// process, sender, channel, message); null keeps the messages in this process.</summary>
        public static string RelayFile;
        private static readonly int ProcessId = Environment.ProcessId;
        private long relayRead = -1;

        /// <summary>Hands the messages other processes published since this client connected to it, as its server would.</summary>
        private void ReadRelay()
        {
            if (RelayFile == null || !CanChat) return;
            try
            {
                using (var stream = new System.IO.FileStream(RelayFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite | System.IO.FileShare.Delete))
                {
                    if (relayRead < 0) relayRead = stream.Length;
                    stream.Position = relayRead;
                    var bytes = new byte[stream.Length - relayRead];
                    int got = 0, n;
                    while (got < bytes.Length && (n = stream.Read(bytes, got, bytes.Length - got)) > 0) got += n;
                    if (got == 0) return;
                    // Whole lines only: one being written is read the next time.
                    int end = Array.LastIndexOf(bytes, (byte)'\n', got - 1) + 1;
                    relayRead += end;
                    foreach (string line in System.Text.Encoding.UTF8.GetString(bytes, 0, end).Split('\n', StringSplitOptions.RemoveEmptyEntries))
                    {
                        var e = System.Text.Json.JsonDocument.Parse(line).RootElement;
                        if (e.GetProperty("pid").GetInt32() == ProcessId) continue;
                        string channelName = e.GetProperty("channel").GetString(), sender = e.GetProperty("sender").GetString();
                        // The game's messages: tables of a kind (byte) holding a table of strings (Dictionary<byte, string>).
                        var message = new Dictionary<byte, object>();
                        foreach (var kind in e.GetProperty("message").EnumerateObject())
                        {
                            var table = new Dictionary<byte, string>();
                            foreach (var field in kind.Value.EnumerateObject()) table[byte.Parse(field.Name)] = field.Value.GetString();
                            message[byte.Parse(kind.Name)] = table;
                        }
                        pending.Enqueue(() => Deliver(this, channelName, sender, message));
                    }
                }
            }
            catch (System.IO.IOException) { }
        }

        private static void Deliver(ChatClient client, string channelName, string sender, object message)
        {
            ChatChannel channel;
            if (!client.PublicChannels.TryGetValue(channelName, out channel)) return;
            channel.Add(sender, message);
            client.listener.OnGetMessages(channelName, new[] { sender }, new[] { message });
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            SetState(ChatState.Disconnecting);
            pending.Enqueue(() =>
            {
                PublicChannels.Clear();
                PrivateChannels.Clear();
                SetState(ChatState.Disconnected);
                listener.OnDisconnected();
            });
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CanChat || channels == null) return false;
            pending.Enqueue(() =>
            {
                var results = new bool[channels.Length];
                for (int i = 0; i < channels.Length; i++)
                {
                    if (!PublicChannels.ContainsKey(channels[i])) PublicChannels[channels[i]] = new ChatChannel();
                    results[i] = true;
                }
                listener.OnSubscribed(channels, results);
            });
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat || channels == null) return false;
            pending.Enqueue(() =>
            {
                foreach (string channel in channels) PublicChannels.Remove(channel);
                listener.OnUnsubscribed(channels);
            });
            return true;
        }

        /// <summary>Publishes to a channel; the server hands it to the channel's subscribers: every client connected in
        /// this process (this one among them) that is subscribed when its Service runs.</summary>
        public bool PublishMessage(string channelName, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(channelName)) return false;
            string sender = UserId;
            lock (Connected)
                foreach (ChatClient client in Connected.ToArray())
                    client.pending.Enqueue(() => Deliver(client, channelName, sender, message));
            if (RelayFile != null && message is Dictionary<byte, object> tables)
            {
                var fields = new Dictionary<string, object>();
                foreach (var kind in tables)
                    if (kind.Value is Dictionary<byte, string> table)
                    {
                        var strings = new Dictionary<string, string>();
                        foreach (var field in table) strings[field.Key.ToString()] = field.Value;
                        fields[kind.Key.ToString()] = strings;
                    }
                string line = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object> { ["pid"] = ProcessId, ["sender"] = sender, ["channel"] = channelName, ["message"] = fields });
                System.IO.File.AppendAllText(RelayFile, line + "\n");
            }
            return true;
        }

        /// <summary>The clients connected to the local chat server.</summary>
        private static readonly List<ChatClient> Connected = new List<ChatClient>();

        /// <summary>Sends to one user; the sender gets its own copy too, in the channel "sender:target".</summary>
        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(target)) return false;
            string sender = UserId;
            string channelName = sender + ":" + target;
            pending.Enqueue(() =>
            {
                ChatChannel channel;
                if (!PrivateChannels.TryGetValue(channelName, out channel)) PrivateChannels[channelName] = channel = new ChatChannel();
                channel.Add(sender, message);
                listener.OnPrivateMessage(sender, message, channelName);
            });
            return true;
        }

        /// <summary>Sets this user's status; it goes to the friends who are online (none other is on this local server).</summary>
        public bool SetOnlineStatus(int status, object message)
        {
            if (!CanChat) return false;
            this.status = status;
            statusMessage = message;
            return true;
        }

        /// <summary>Adds friends whose status the server reports when they are online (none other is on this local server).</summary>
        public bool AddFriends(string[] friends)
        {
            if (!CanChat || friends == null) return false;
            foreach (string friend in friends) this.friends.Add(friend);
            return true;
        }

        private void SetState(ChatState newState)
        {
            State = newState;
            lock (Connected)
            {
                Connected.Remove(this);
                if (newState == ChatState.ConnectedToFrontEnd) Connected.Add(this);
            }
            if (newState == ChatState.ConnectingToNameServer || newState == ChatState.Disconnecting)
                pending.Enqueue(() => listener.OnChatStateChange(newState));
            else
                listener.OnChatStateChange(newState);
        }
    }
}
