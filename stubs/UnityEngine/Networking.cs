// Stand-in for the Unity engine: UNet in one process, which is host, server and client at once.
// Commands and client RPCs are plain calls that run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute
    {
    }

    public struct NetworkInstanceId
    {
        public uint Value { get; private set; }

        public NetworkInstanceId(uint value)
        {
            Value = value;
        }
    }

    public sealed class NetworkIdentity : Behaviour
    {
        public NetworkInstanceId netId { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        internal int inputChannel;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// This stub reports NetworkServer.active for every object, spawned or not. In Unity,
        /// isServer is true only for an object that has been spawned on an active server.
        /// </summary>
        public bool isServer
        {
            get { return NetworkServer.active; }
        }

        public bool isLocalPlayer
        {
            get { return GetComponent<NetworkIdentity>().isLocalPlayer; }
        }

        public NetworkInstanceId netId
        {
            get { return GetComponent<NetworkIdentity>().netId; }
        }
    }

    public static class NetworkServer
    {
        private static readonly Dictionary<uint, GameObject> spawned = new Dictionary<uint, GameObject>();
        private static uint lastId;

        /// <summary>
        /// True while this process hosts; false when it joins as a client.
        /// </summary>
        public static bool active { get; set; } = true;

        internal static void Clear()
        {
            spawned.Clear();
            lastId = 0;
        }

        internal static GameObject Find(NetworkInstanceId id)
        {
            return spawned.TryGetValue(id.Value, out GameObject go) ? go : null;
        }

        public static void Spawn(GameObject obj)
        {
            // A missing NetworkIdentity is added here, so any object can be spawned. Unity instead
            // logs an error and does not spawn the object.
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            identity.netId = new NetworkInstanceId(++lastId);
            spawned[lastId] = obj;
        }

        /// <summary>
        /// Host only: spawns a player and binds it to an input channel as a local player.
        /// </summary>
        public static void AddLocalPlayer(GameObject player, int inputChannel)
        {
            Spawn(player);
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            identity.isLocalPlayer = true;
            identity.inputChannel = inputChannel;
        }

        public static void Destroy(GameObject obj)
        {
            spawned.Remove(obj.GetComponent<NetworkIdentity>().netId.Value);
            Object.Destroy(obj);
        }

        public static bool SpawnObjects()
        {
            foreach (NetworkIdentity identity in Engine.LiveObjects().SelectMany(g => g.components.OfType<NetworkIdentity>()).Where(i => i.netId.Value == 0).ToList())
            {
                Spawn(identity.gameObject);
            }
            return true;
        }
    }

    public static class ClientScene
    {
        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            return NetworkServer.Find(netId);
        }
    }

    public class NetworkWriter
    {
        private readonly List<byte> buffer = new List<byte>();

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }

        public void Write(ushort value)
        {
            buffer.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(bool value)
        {
            buffer.Add(value ? (byte)1 : (byte)0);
        }

        public void Write(float value)
        {
            buffer.AddRange(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// UTF-8 bytes after their count.
        /// </summary>
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            Write((ushort)bytes.Length);
            buffer.AddRange(bytes);
        }

        /// <summary>
        /// Seven bits a byte, lowest first; the high bit says that more follow.
        /// </summary>
        public void WritePackedUInt32(uint value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                buffer.Add(value != 0 ? (byte)(b | 0x80) : b);
            } while (value != 0);
        }
    }

    public class NetworkReader
    {
        private readonly byte[] buffer;
        private int position;

        public NetworkReader(byte[] buffer)
        {
            this.buffer = buffer;
        }

        private byte[] Take(int count)
        {
            byte[] bytes = new byte[count];
            Array.Copy(buffer, position, bytes, 0, count);
            position += count;
            return bytes;
        }

        public ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(Take(2), 0);
        }

        public bool ReadBoolean()
        {
            return Take(1)[0] != 0;
        }

        public float ReadSingle()
        {
            return BitConverter.ToSingle(Take(4), 0);
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(Take(ReadUInt16()));
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = Take(1)[0];
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }
    }
}
