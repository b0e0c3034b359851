// Stand-in for Photon Chat (a game's chat server, answered on this machine): channel messages go to the clients connected in this process and private messages come back to this client, through Service; only the members the project calls.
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
            for (int n = pending.Count; n > 0 && pending.Count > 0; n--) pending.Dequeue()();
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
                    client.pending.Enqueue(() =>
                    {
                        ChatChannel channel;
                        if (!client.PublicChannels.TryGetValue(channelName, out channel)) return;
                        channel.Add(sender, message);
                        client.listener.OnGetMessages(channelName, new[] { sender }, new[] { message });
                    });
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
