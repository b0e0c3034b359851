// Stand-in for MiniMessagePack (outside code): MessagePack bytes to and from Dictionary/List/primitive trees, handed on to the MessagePack package; only the members the project calls.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;

namespace MiniMessagePack
{
    public class MiniMessagePacker
    {
        /// <summary>
        /// Writes a tree: dictionaries as maps, lists as arrays, byte[] as binary, strings, booleans, numbers,
        /// enums as their numbers, null; any other object as its ToString() text.
        /// </summary>
        public byte[] Pack(object obj)
        {
            var buffer = new ArrayBufferWriter<byte>();
            var writer = new MessagePackWriter(buffer);
            Write(ref writer, obj);
            writer.Flush();
            return buffer.WrittenSpan.ToArray();
        }

        /// <summary>
        /// Reads a tree: maps become Dictionary&lt;string, object&gt; (keys as text), arrays List&lt;object&gt;,
        /// integers long (ulong past its range), floats double, binary byte[], strings, booleans and nil as they are.
        /// </summary>
        public object Unpack(byte[] data)
        {
            var reader = new MessagePackReader(new ReadOnlyMemory<byte>(data));
            return Read(ref reader);
        }

        static void Write(ref MessagePackWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNil();
                    break;
                case string text:
                    writer.Write(text);
                    break;
                case bool flag:
                    writer.Write(flag);
                    break;
                case byte[] bytes:
                    writer.Write(bytes);
                    break;
                case IDictionary dictionary:
                    writer.WriteMapHeader(dictionary.Count);
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        Write(ref writer, entry.Key);
                        Write(ref writer, entry.Value);
                    }
                    break;
                case IList list:
                    writer.WriteArrayHeader(list.Count);
                    foreach (object item in list)
                        Write(ref writer, item);
                    break;
                case Enum enumValue:
                    writer.Write(Convert.ToInt64(enumValue, CultureInfo.InvariantCulture));
                    break;
                case float single:
                    writer.Write(single);
                    break;
                case double number:
                    writer.Write(number);
                    break;
                case ulong number:
                    writer.Write(number);
                    break;
                case sbyte or byte or short or ushort or int or uint or long:
                    writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    writer.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        static object Read(ref MessagePackReader reader)
        {
            switch (reader.NextMessagePackType)
            {
                case MessagePackType.Nil:
                    reader.ReadNil();
                    return null;
                case MessagePackType.Boolean:
                    return reader.ReadBoolean();
                case MessagePackType.Integer:
                    if (reader.NextCode == MessagePackCode.UInt64)
                    {
                        ulong big = reader.ReadUInt64();
                        return big <= long.MaxValue ? (long)big : big;
                    }
                    return reader.ReadInt64();
                case MessagePackType.Float:
                    return reader.ReadDouble();
                case MessagePackType.String:
                    return reader.ReadString();
                case MessagePackType.Binary:
                    return reader.ReadBytes()?.ToArray();
                case MessagePackType.Array:
                    int count = reader.ReadArrayHeader();
                    var list = new List<object>(count);
                    for (int i = 0; i < count; i++)
                        list.Add(Read(ref reader));
                    return list;
                case MessagePackType.Map:
                    int entries = reader.ReadMapHeader();
                    var dictionary = new Dictionary<string, object>(entries);
                    for (int i = 0; i < entries; i++)
                    {
                        object key = Read(ref reader);
                        dictionary[Convert.ToString(key, CultureInfo.InvariantCulture) ?? ""] = Read(ref reader);
                    }
                    return dictionary;
                default:
                    reader.Skip();
                    return null;
            }
        }
    }
}
