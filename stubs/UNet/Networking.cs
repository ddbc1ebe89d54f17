// Stand-in for Unity's UNet high-level API (UnityEngine.Networking) as one local host: RPCs run on this machine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value)
        {
            Value = value;
        }

        public uint Value { get; }
    }

    /// <summary>
    /// This machine is the server and its own (only) client.
    /// </summary>
    public sealed class NetworkServer
    {
        public static bool active
        {
            get { return true; }
        }

        public static bool localClientActive
        {
            get { return true; }
        }
    }

    public class NetworkClient
    {
        public static bool active
        {
            get { return true; }
        }
    }

    public class NetworkCRC
    {
        /// <summary>
        /// One host has no remote peer to check script CRCs against, so nothing is kept.
        /// </summary>
        public static void RegisterBehaviour(string name, int channel)
        {
        }
    }

    public sealed class NetworkIdentity : Behaviour
    {
        private static uint lastId;
        private NetworkInstanceId id;

        public NetworkInstanceId netId
        {
            get
            {
                if (id.Value == 0)
                {
                    id = new NetworkInstanceId(++lastId);
                }
                return id;
            }
        }
    }

    public class NetworkWriter
    {
        private readonly List<byte> bytes = new List<byte>();

        public void Write(short value)
        {
            bytes.Add((byte)value);
            bytes.Add((byte)(value >> 8));
        }

        public void Write(bool value)
        {
            bytes.Add(value ? (byte)1 : (byte)0);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        /// <summary>
        /// Seven bits a byte, low bits first; the top bit says another byte follows.
        /// </summary>
        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                bytes.Add((byte)(value | 0x80));
                value >>= 7;
            }
            bytes.Add((byte)value);
        }

        internal byte[] ToArray()
        {
            return bytes.ToArray();
        }
    }

    public class NetworkReader
    {
        private readonly byte[] bytes;
        private int position;

        public NetworkReader(byte[] buffer)
        {
            bytes = buffer;
        }

        public bool ReadBoolean()
        {
            return bytes[position++] != 0;
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = bytes[position++];
                value |= (uint)(b & 0x7F) << shift;
                if (b < 0x80)
                {
                    return value;
                }
            }
        }

        internal short ReadInt16()
        {
            short value = (short)(bytes[position] | bytes[position + 1] << 8);
            position += 2;
            return value;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private static readonly Dictionary<int, CmdDelegate> rpcHandlers = new Dictionary<int, CmdDelegate>();

        protected bool syncVarHookGuard { get; set; }

        protected uint syncVarDirtyBits { get; private set; }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            rpcHandlers[cmdHash] = func;
        }

        /// <summary>
        /// Sets the field and marks it dirty when the value changes.
        /// </summary>
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue))
            {
                return;
            }
            syncVarDirtyBits |= dirtyBit;
            fieldValue = value;
        }

        /// <summary>
        /// Delivers the RPC message to this machine's client, which is this object: reads the header
        /// (size, message type, RPC hash, target id) and runs the registered handler on the rest.
        /// </summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            var reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            reader.ReadInt16();
            int rpcHash = (int)reader.ReadPackedUInt32();
            reader.ReadPackedUInt32();
            rpcHandlers[rpcHash](this, reader);
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
