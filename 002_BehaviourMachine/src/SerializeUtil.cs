/*
 * Copies objects or converts them to bytes through three serializers. BinaryFormatter does
 * in-memory round trips, byte arrays and files, LitJson round trips through JSON text, and MsgPack
 * round trips through packed bytes. The BinaryFormatter paths need types it can serialize, and a
 * copy keeps only what the chosen format carries.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class SerializeUtil
{

    /// <summary>
    /// ディープコピー
    /// </summary>
    public static T DeepCopy<T>(T aSrc)
    {
        T dst;

        BinaryFormatter f = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        try
        {
            f.Serialize(ms, aSrc);
            // Serialize leaves the stream at its end, so the position must go back to 0 or
            // Deserialize would read nothing.
            ms.Position = 0;

            dst = (T)f.Deserialize(ms);
        }
        finally
        {
            ms.Close();
        }

        return dst;
    }

    public static T DeepCopyJson<T>(T aSrc)
    {
        T dst;
        // The copy holds only what survives the JSON text round trip.
        string json = LitJson.JsonMapper.ToJson(aSrc);
        dst = LitJson.JsonMapper.ToObject<T>(json);
        return dst;
    }

    public static T DeepCopyMsgPack<T>(T aSrc)
    {
        T dst;
        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        byte[] buff = packer.Pack(aSrc);
        packer = new MsgPack.ObjectPacker();
        dst = packer.Unpack<T>(buff);
        return dst;
    }

    /// <summary>
    /// シリアライズ
    /// </summary>
    public static byte[] Serialize<T>(T aSrc)
    {
        BinaryFormatter f = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        try
        {
            f.Serialize(ms, aSrc);
            ms.Position = 0;
        }
        finally
        {
            ms.Close();
        }

        // MemoryStream.ToArray still works after Close, so the written bytes come back even though
        // the stream is closed.
        return ms.ToArray();
    }

    /// <summary>
    /// デシリアライズ
    /// </summary>
    public static T Deserialize<T>(byte[] aSrc)
    {
        T dst;

        BinaryFormatter f = new BinaryFormatter();
        MemoryStream ms = new MemoryStream(aSrc);
        try
        {
            dst = (T)f.Deserialize(ms);
        }
        finally
        {
            ms.Close();
        }

        return dst;
    }

    public static object LoadFromBinaryFile(string path)
    {
        // FileMode.Open throws if the file does not exist.
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        BinaryFormatter bf = new BinaryFormatter();
        object obj = bf.Deserialize(fs);
        fs.Close();
        return obj;
    }

    public static void SaveToBinaryFile(object obj, string path)
    {
        // FileMode.Create overwrites an existing file.
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(fs, obj);
        fs.Close();
    }


}
