// Part of the small working loopback replacement for XNA's networking: the session's enums,
// event arguments, properties, gamers and search results.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        SystemLink,
        PlayerMatch
    }

    public enum SendDataOptions
    {
        Reliable,
        InOrder,
        ReliableInOrder
    }

    public enum NetworkSessionEndReason
    {
        HostEndedSession,
        Disconnected
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GameStartedEventArgs : EventArgs
    {
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class NetworkSessionJoinException : Exception
    {
        public NetworkSessionJoinException(string message)
            : base(message)
        {
        }
    }

    // Eight integer slots; a null slot in a search matches any value.
    public class NetworkSessionProperties : Collection<int?>
    {
        public NetworkSessionProperties()
            : base(new List<int?>(new int?[8]))
        {
        }

        internal bool Matches(NetworkSessionProperties search)
        {
            for (int i = 0; i < Count; i++)
                if (search != null && search[i].HasValue && search[i] != this[i])
                    return false;
            return true;
        }

        protected override void InsertItem(int index, int? item)
        {
            throw new NotSupportedException();
        }

        protected override void RemoveItem(int index)
        {
            throw new NotSupportedException();
        }

        protected override void ClearItems()
        {
            throw new NotSupportedException();
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection()
            : base(new List<T>())
        {
        }

        internal void Add(T gamer)
        {
            Items.Add(gamer);
        }

        internal void Remove(T gamer)
        {
            Items.Remove(gamer);
        }
    }

    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(NetworkSession session, byte id, string gamertag, bool isHost)
        {
            Session = session;
            Id = id;
            Gamertag = gamertag;
            IsHost = isHost;
        }

        public NetworkSession Session { get; private set; }
        public byte Id { get; private set; }
        public bool IsHost { get; private set; }

        public bool IsLocal
        {
            get { return this is LocalNetworkGamer; }
        }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<byte[], NetworkGamer>> inbox = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(NetworkSession session, byte id, SignedInGamer signedInGamer, bool isHost)
            : base(session, id, signedInGamer.Gamertag, isHost)
        {
            SignedInGamer = signedInGamer;
        }

        public SignedInGamer SignedInGamer { get; private set; }

        public bool IsDataAvailable
        {
            get { return inbox.Count > 0; }
        }

        // Sends to every gamer in the session, this one included.
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            // options is ignored here and in the overload below, so every send reaches
            // Session.Send the same way; XNA uses SendDataOptions to choose whether delivery is
            // reliable and ordered.
            Session.Send(this, null, data.TakeData());
        }

        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Send(this, recipient, data.TakeData());
        }

        // Fills data with the oldest packet and returns its length; 0 when none is waiting.
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            sender = null;
            if (inbox.Count == 0)
                return 0;
            KeyValuePair<byte[], NetworkGamer> packet = inbox.Dequeue();
            data.Fill(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }

        internal void Deliver(byte[] data, NetworkGamer sender)
        {
            inbox.Enqueue(new KeyValuePair<byte[], NetworkGamer>(data, sender));
        }
    }

    public class AvailableNetworkSession
    {
        internal int Port;
        internal int MaxLocalGamers;
        internal NetworkSessionType SessionType;

        public int OpenPublicGamerSlots { get; internal set; }
        public NetworkSessionProperties SessionProperties { get; internal set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }

        public void Dispose()
        {
        }
    }
}
