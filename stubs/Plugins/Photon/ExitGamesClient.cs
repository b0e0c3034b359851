// Stand-in for the Photon client library (outside code): its Hashtable and the enums the game names; only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's key/value table: a missing key reads as null, and it enumerates as DictionaryEntry.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }

        public new object this[object key]
        {
            get { object value; return key != null && TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)this)
                yield return new DictionaryEntry(pair.Key, pair.Value);
        }
    }

    public delegate byte[] SerializeMethod(object customObject);
    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public class PhotonPeer
    {
        private static readonly Dictionary<Type, byte> codes = new Dictionary<Type, byte>();
        private static readonly Dictionary<byte, KeyValuePair<SerializeMethod, DeserializeMethod>> methods = new Dictionary<byte, KeyValuePair<SerializeMethod, DeserializeMethod>>();

        /// <summary>Registers how a custom type travels; false when the type or the code is taken.</summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            if (customType == null || codes.ContainsKey(customType) || methods.ContainsKey(code)) return false;
            codes[customType] = code;
            methods[code] = new KeyValuePair<SerializeMethod, DeserializeMethod>(serializeMethod, constructor);
            return true;
        }
    }

    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 5
    }

    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1
    }
}
