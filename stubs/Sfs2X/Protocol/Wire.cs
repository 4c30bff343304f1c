// Stand-in for the SmartFoxServer 2X client/server protocol (Sfs2X): the one wire format shared by
// this client library and the server stand-in (stubs/SmartFoxServer).
//
// A frame is a 4-byte little-endian length followed by that many bytes: one encoded SFSObject
// {"c": Utf command or event name, "p": SFSObject params}. A value is one type byte
// (SFSDataType) followed by its data: Bool 1 byte, Int 4, Long 8, Float 4, Double 8
// (little-endian), UtfString as BinaryWriter strings (7-bit length + UTF-8),
// ByteArray/IntArray as an Int count + items, SFSArray as an Int count + values, SFSObject as an
// Int count + (key string, value) pairs.
//
// Shapes inside "p": a user is {i Int id, n Utf name, v vars}; a room is {i, n, gm Bool game,
// v vars, u SFSArray of users (when joining)}; vars are an SFSObject name -> value, a NULL value
// deleting the variable. The event names are SFSEvent's (Core/Events.cs); the requests' names and
// keys are in Requests/Requests.cs, the events' keys in SmartFox.Apply.
using System;
using System.IO;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Protocol
{
    public static class Wire
    {
        public static SFSObject Message(string command, ISFSObject parameters)
        {
            SFSObject msg = new SFSObject();
            msg.PutUtfString("c", command);
            msg.PutSFSObject("p", parameters ?? new SFSObject());
            return msg;
        }

        public static void WriteFrame(Stream stream, ISFSObject msg)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            w.Write(0);
            WriteValue(w, new SFSDataWrapper(SFSDataType.SFS_OBJECT, msg));
            body.Position = 0;
            w.Write((int)body.Length - 4);
            stream.Write(body.GetBuffer(), 0, (int)body.Length);
            stream.Flush();
        }

        // The next message, or null at the end of the stream.
        public static SFSObject ReadFrame(Stream stream)
        {
            byte[] head = ReadExactly(stream, 4);
            if (head == null) return null;
            byte[] body = ReadExactly(stream, BitConverter.ToInt32(head, 0));
            if (body == null) return null;
            return (SFSObject)ReadValue(new BinaryReader(new MemoryStream(body))).Data;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buf = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buf, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buf;
        }

        private static void WriteValue(BinaryWriter w, SFSDataWrapper v)
        {
            if (v.Data == null)
            {
                w.Write((byte)SFSDataType.NULL);
                return;
            }
            w.Write((byte)v.Type);
            switch ((SFSDataType)v.Type)
            {
                case SFSDataType.BOOL: w.Write((bool)v.Data); break;
                case SFSDataType.INT: w.Write((int)v.Data); break;
                case SFSDataType.LONG: w.Write((long)v.Data); break;
                case SFSDataType.FLOAT: w.Write((float)v.Data); break;
                case SFSDataType.DOUBLE: w.Write((double)v.Data); break;
                case SFSDataType.UTF_STRING: w.Write((string)v.Data); break;
                case SFSDataType.BYTE_ARRAY:
                    byte[] bytes = ((ByteArray)v.Data).Bytes;
                    w.Write(bytes.Length);
                    w.Write(bytes);
                    break;
                case SFSDataType.INT_ARRAY:
                    int[] ints = (int[])v.Data;
                    w.Write(ints.Length);
                    foreach (int i in ints) w.Write(i);
                    break;
                case SFSDataType.SFS_ARRAY:
                    ISFSArray arr = (ISFSArray)v.Data;
                    w.Write(arr.Size());
                    for (int i = 0; i < arr.Size(); i++) WriteValue(w, ((SFSArray)arr).Wrapped(i));
                    break;
                case SFSDataType.SFS_OBJECT:
                    ISFSObject obj = (ISFSObject)v.Data;
                    string[] keys = obj.GetKeys();
                    w.Write(keys.Length);
                    foreach (string key in keys)
                    {
                        w.Write(key);
                        WriteValue(w, obj.GetData(key));
                    }
                    break;
            }
        }

        private static SFSDataWrapper ReadValue(BinaryReader r)
        {
            SFSDataType type = (SFSDataType)r.ReadByte();
            object data;
            switch (type)
            {
                case SFSDataType.NULL: data = null; break;
                case SFSDataType.BOOL: data = r.ReadBoolean(); break;
                case SFSDataType.INT: data = r.ReadInt32(); break;
                case SFSDataType.LONG: data = r.ReadInt64(); break;
                case SFSDataType.FLOAT: data = r.ReadSingle(); break;
                case SFSDataType.DOUBLE: data = r.ReadDouble(); break;
                case SFSDataType.UTF_STRING: data = r.ReadString(); break;
                case SFSDataType.BYTE_ARRAY: data = new ByteArray(r.ReadBytes(r.ReadInt32())); break;
                case SFSDataType.INT_ARRAY:
                    int[] ints = new int[r.ReadInt32()];
                    for (int i = 0; i < ints.Length; i++) ints[i] = r.ReadInt32();
                    data = ints;
                    break;
                case SFSDataType.SFS_ARRAY:
                    SFSArray arr = new SFSArray();
                    for (int n = r.ReadInt32(); n > 0; n--) arr.Add(ReadValue(r));
                    data = arr;
                    break;
                case SFSDataType.SFS_OBJECT:
                    SFSObject obj = new SFSObject();
                    for (int n = r.ReadInt32(); n > 0; n--)
                    {
                        string key = r.ReadString();
                        obj.Put(key, ReadValue(r));
                    }
                    data = obj;
                    break;
                default: throw new InvalidDataException("unknown SFS data type " + type);
            }
            return new SFSDataWrapper(type, data);
        }
    }
}
