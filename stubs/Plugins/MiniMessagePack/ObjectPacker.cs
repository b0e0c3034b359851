// Stand-in for msgpack-unity's ObjectPacker (outside code): typed objects to and from MessagePack bytes, handed on to the MessagePack package (fields and properties, public or not, no attributes needed); only the members the project calls.
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
    public class ObjectPacker
    {
        public byte[] Pack<T>(T obj) => MessagePackSerializer.Serialize(obj, ContractlessStandardResolverAllowPrivate.Options);

        public T Unpack<T>(byte[] buffer) => MessagePackSerializer.Deserialize<T>(buffer, ContractlessStandardResolverAllowPrivate.Options);
    }
}
