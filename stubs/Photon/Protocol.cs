// Stand-in for Photon's wire protocol (not Photon's): the messages between the PUN client stand-in
// and the server stand-in. A message is a length, then items each tagged with its type, so that
// int, float, string, bool and int[] arguments arrive as the types they were sent as.
using System;
using System.IO;
using System.Net;

namespace ExitGames.Client.Photon
{
    public static class Protocol
    {
        /// <summary>The one setting: where the server stand-in listens and the clients connect.</summary>
        public static IPEndPoint ServerEndPoint() => IPEndPoint.Parse(Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055");

        public static void Write(Stream stream, params object[] items)
        {
            var buffer = new MemoryStream();
            var writer = new BinaryWriter(buffer);
            WriteItem(writer, items);
            var bytes = buffer.ToArray();
            lock (stream)
            {
                stream.Write(BitConverter.GetBytes(bytes.Length));
                stream.Write(bytes);
            }
        }

        /// <summary>The next message, or null when the other side has closed the connection.</summary>
        public static object[] Read(Stream stream)
        {
            var length = new byte[4];
            if (!Fill(stream, length)) return null;
            var bytes = new byte[BitConverter.ToInt32(length)];
            if (!Fill(stream, bytes)) return null;
            return (object[])ReadItem(new BinaryReader(new MemoryStream(bytes)));
        }

        static bool Fill(Stream stream, byte[] bytes)
        {
            for (int read = 0, n; read < bytes.Length; read += n)
                if ((n = stream.Read(bytes, read, bytes.Length - read)) == 0) return false;
            return true;
        }

        static void WriteItem(BinaryWriter w, object item)
        {
            switch (item)
            {
                case null: w.Write((byte)0); break;
                case int i: w.Write((byte)1); w.Write(i); break;
                case float f: w.Write((byte)2); w.Write(f); break;
                case string s: w.Write((byte)3); w.Write(s); break;
                case bool b: w.Write((byte)4); w.Write(b); break;
                case int[] a:
                    w.Write((byte)5); w.Write(a.Length);
                    foreach (var i in a) w.Write(i);
                    break;
                case object[] list:
                    w.Write((byte)6); w.Write(list.Length);
                    foreach (var o in list) WriteItem(w, o);
                    break;
                default: throw new ArgumentException("cannot send a " + item.GetType());
            }
        }

        static object ReadItem(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1: return r.ReadInt32();
                case 2: return r.ReadSingle();
                case 3: return r.ReadString();
                case 4: return r.ReadBoolean();
                case 5:
                    var a = new int[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++) a[i] = r.ReadInt32();
                    return a;
                case 6:
                    var list = new object[r.ReadInt32()];
                    for (int i = 0; i < list.Length; i++) list[i] = ReadItem(r);
                    return list;
                default: return null;
            }
        }
    }
}
