// A small working loopback replacement for XNA's NetworkSession over TCP: the host listens on the
// first free port from DARTS_NET_PORT (16 ports) at DARTS_NET_ADDRESS, Find probes that range and
// Join connects. Sockets are read on background threads; everything the game sees is applied and
// raised in Update().
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public sealed class NetworkSession : IDisposable
    {
        const int PortCount = 16;
        const byte ToAll = 255;
        const byte Probe = 1, Info = 2, JoinRequest = 3, Welcome = 4, Reject = 5, Joined = 6, Left = 7, Started = 8, Data = 9, End = 10;

        // One gamer as the host keeps it, in join order.
        class Entry
        {
            public byte Id;
            public string Gamertag;
            public bool IsHost;
            public Peer Peer;
        }

        // A connection; writes are whole frames under the lock.
        class Peer
        {
            public TcpClient Client;
            public BinaryReader Reader;
            public BinaryWriter Writer;

            public Peer(TcpClient client)
            {
                Client = client;
                Client.NoDelay = true;
                Reader = new BinaryReader(client.GetStream());
                Writer = new BinaryWriter(client.GetStream());
            }

            public void Send(byte[] frame)
            {
                lock (this)
                {
                    Writer.Write(frame.Length);
                    Writer.Write(frame);
                    Writer.Flush();
                }
            }

            public BinaryReader Receive()
            {
                int length = Reader.ReadInt32();
                return new BinaryReader(new MemoryStream(Reader.ReadBytes(length)));
            }

            public void Close()
            {
                Client.Close();
            }
        }

        readonly object sync = new object();
        readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        readonly GamerCollection<NetworkGamer> allGamers = new GamerCollection<NetworkGamer>();
        readonly GamerCollection<LocalNetworkGamer> localGamers = new GamerCollection<LocalNetworkGamer>();

        // Host side.
        TcpListener listener;
        readonly List<Entry> roster = new List<Entry>();
        readonly List<Peer> peers = new List<Peer>();
        int privateGamerSlots;
        byte nextId;
        bool started;

        // Client side.
        Peer host;
        bool ended;

        NetworkSession(NetworkSessionType sessionType, int maxGamers, bool isHost, NetworkSessionProperties properties)
        {
            SessionType = sessionType;
            MaxGamers = maxGamers;
            IsHost = isHost;
            SessionProperties = properties ?? new NetworkSessionProperties();
        }

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        public NetworkSessionType SessionType { get; private set; }
        public int MaxGamers { get; private set; }
        public bool IsHost { get; private set; }
        public NetworkSessionProperties SessionProperties { get; private set; }
        public bool IsDisposed { get; private set; }

        public GamerCollection<NetworkGamer> AllGamers
        {
            get { return allGamers; }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get { return localGamers; }
        }

        public NetworkGamer Host
        {
            get
            {
                foreach (NetworkGamer gamer in allGamers)
                    if (gamer.IsHost)
                        return gamer;
                return null;
            }
        }

        public NetworkGamer FindGamerById(byte gamerId)
        {
            foreach (NetworkGamer gamer in allGamers)
                if (gamer.Id == gamerId)
                    return gamer;
            return null;
        }

        /// <summary>
        /// No range checks here: XNA throws ArgumentOutOfRangeException for maxGamers outside 2 to
        /// 31, maxLocalGamers outside 1 to 4 or privateGamerSlots outside 0 to maxGamers. This stub
        /// accepts such values, and with a maxLocalGamers of zero or less it still takes one
        /// signed-in gamer.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            List<SignedInGamer> locals = LocalSignedInGamers(maxLocalGamers);
            NetworkSession session = new NetworkSession(sessionType, maxGamers, true, sessionProperties);
            session.privateGamerSlots = privateGamerSlots;
            IPAddress address = Address;
            for (int port = BasePort; port < BasePort + PortCount && session.listener == null; port++)
            {
                TcpListener listener = new TcpListener(address, port);
                try
                {
                    listener.Start();
                    session.listener = listener;
                }
                catch (SocketException)
                {
                }
            }
            if (session.listener == null)
                throw new NetworkException("No free port from " + BasePort);

            foreach (SignedInGamer signedInGamer in locals)
            {
                Entry entry = new Entry { Id = session.nextId++, Gamertag = signedInGamer.Gamertag, IsHost = true };
                session.roster.Add(entry);
                session.PostJoined(entry.Id, entry.Gamertag, true, signedInGamer);
            }
            StartThread(session.AcceptLoop);
            return session;
        }

        // Probes every port of the range for an open session of this type whose properties match.
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            for (int port = BasePort; port < BasePort + PortCount; port++)
            {
                try
                {
                    using (TcpClient client = Connect(port))
                    {
                        Peer peer = new Peer(client);
                        peer.Send(new byte[] { Probe });
                        BinaryReader r = peer.Receive();
                        if (r.ReadByte() != Info)
                            continue;
                        AvailableNetworkSession available = new AvailableNetworkSession();
                        available.Port = port;
                        available.MaxLocalGamers = maxLocalGamers;
                        available.SessionType = (NetworkSessionType)r.ReadByte();
                        bool open = r.ReadBoolean();
                        available.OpenPublicGamerSlots = r.ReadInt32();
                        available.SessionProperties = ReadProperties(r);
                        if (open && available.SessionType == sessionType && available.OpenPublicGamerSlots >= maxLocalGamers &&
                            available.SessionProperties.Matches(searchProperties))
                            found.Add(available);
                    }
                }
                catch (Exception)
                {
                }
            }
            return new AvailableNetworkSessionCollection(found);
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            List<SignedInGamer> locals = LocalSignedInGamers(availableSession.MaxLocalGamers);
            Peer peer;
            BinaryReader r;
            try
            {
                peer = new Peer(Connect(availableSession.Port));
                MemoryStream request = new MemoryStream();
                BinaryWriter w = new BinaryWriter(request);
                w.Write(JoinRequest);
                w.Write((byte)locals.Count);
                foreach (SignedInGamer signedInGamer in locals)
                    w.Write(signedInGamer.Gamertag);
                peer.Send(request.ToArray());
                r = peer.Receive();
            }
            catch (Exception e)
            {
                throw new NetworkSessionJoinException("Could not reach the session: " + e.Message);
            }
            if (r.ReadByte() != Welcome)
            {
                peer.Close();
                throw new NetworkSessionJoinException("The session is full or has started.");
            }
            peer.Client.ReceiveTimeout = 0;

            NetworkSession session = new NetworkSession(availableSession.SessionType, r.ReadInt32(), false, ReadProperties(r));
            session.host = peer;
            int count = r.ReadByte();
            for (int i = 0; i < count; i++)
                session.PostJoined(r.ReadByte(), r.ReadString(), r.ReadBoolean(), null);
            for (int i = 0; i < locals.Count; i++)
            {
                SignedInGamer signedInGamer = locals[i];
                session.PostJoined(r.ReadByte(), signedInGamer.Gamertag, false, signedInGamer);
            }
            StartThread(session.ClientLoop);
            return session;
        }

        public void StartGame()
        {
            CheckDisposed();
            if (!IsHost)
                throw new InvalidOperationException("Only the host can start the game.");
            lock (sync)
            {
                started = true;
                Broadcast(new byte[] { Started }, null);
                pending.Enqueue(() => Raise(GameStarted, new GameStartedEventArgs()));
            }
        }

        // Applies what the network brought in and raises the events, on the caller's thread.
        public void Update()
        {
            CheckDisposed();
            Action action;
            while (!IsDisposed && pending.TryDequeue(out action))
                action();
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            if (IsHost)
            {
                lock (sync)
                {
                    listener.Stop();
                    foreach (Peer peer in peers)
                    {
                        try
                        {
                            peer.Send(new byte[] { End });
                        }
                        catch (Exception)
                        {
                        }
                        peer.Close();
                    }
                    peers.Clear();
                }
            }
            else
            {
                host.Close();
            }
        }

        internal void Send(LocalNetworkGamer sender, NetworkGamer recipient, byte[] data)
        {
            CheckDisposed();
            byte to = recipient == null ? ToAll : recipient.Id;
            if (to == ToAll || recipient.IsLocal)
                PostData(sender.Id, to, data);
            if (to != ToAll && recipient.IsLocal)
                return;
            if (IsHost)
                lock (sync)
                    Route(sender.Id, to, data, null);
            else
                try
                {
                    host.Send(DataFrame(sender.Id, to, data));
                }
                catch (Exception)
                {
                }
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                StartThread(() => Serve(new Peer(client)));
            }
        }

        // The host's side of one connection: a probe, or a join followed by data until it closes.
        void Serve(Peer peer)
        {
            List<Entry> mine = new List<Entry>();
            try
            {
                peer.Client.ReceiveTimeout = 5000;
                BinaryReader r = peer.Receive();
                byte kind = r.ReadByte();
                if (kind == Probe)
                {
                    lock (sync)
                        peer.Send(InfoFrame());
                    peer.Close();
                    return;
                }
                if (kind != JoinRequest)
                {
                    peer.Close();
                    return;
                }
                int count = r.ReadByte();
                lock (sync)
                {
                    // Every joiner counts against the public slots only; XNA lets invited gamers
                    // fill the private ones.
                    if (IsDisposed || started || OpenPublicGamerSlots < count)
                    {
                        peer.Send(new byte[] { Reject });
                        peer.Close();
                        return;
                    }
                    for (int i = 0; i < count; i++)
                        mine.Add(new Entry { Id = nextId++, Gamertag = r.ReadString(), Peer = peer });
                    MemoryStream welcome = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(welcome);
                    w.Write(Welcome);
                    w.Write(MaxGamers);
                    WriteProperties(w, SessionProperties);
                    w.Write((byte)roster.Count);
                    foreach (Entry entry in roster)
                    {
                        w.Write(entry.Id);
                        w.Write(entry.Gamertag);
                        w.Write(entry.IsHost);
                    }
                    foreach (Entry entry in mine)
                        w.Write(entry.Id);
                    peer.Send(welcome.ToArray());
                    foreach (Entry entry in mine)
                    {
                        MemoryStream joined = new MemoryStream();
                        BinaryWriter j = new BinaryWriter(joined);
                        j.Write(Joined);
                        j.Write(entry.Id);
                        j.Write(entry.Gamertag);
                        j.Write(false);
                        Broadcast(joined.ToArray(), null);
                        roster.Add(entry);
                        PostJoined(entry.Id, entry.Gamertag, false, null);
                    }
                    peers.Add(peer);
                }
                peer.Client.ReceiveTimeout = 0;
                while (true)
                {
                    r = peer.Receive();
                    if (r.ReadByte() != Data)
                        continue;
                    byte from = r.ReadByte();
                    byte to = r.ReadByte();
                    byte[] data = r.ReadBytes(r.ReadInt32());
                    lock (sync)
                        Route(from, to, data, peer);
                }
            }
            catch (Exception)
            {
            }
            lock (sync)
            {
                if (IsDisposed || !peers.Remove(peer))
                    return;
                peer.Close();
                foreach (Entry entry in mine)
                {
                    roster.Remove(entry);
                    Broadcast(new byte[] { Left, entry.Id }, null);
                    byte id = entry.Id;
                    pending.Enqueue(() => ApplyLeft(id));
                }
            }
        }

        // Host only, under the lock: hands data to the host's gamers and the peers it is for.
        void Route(byte from, byte to, byte[] data, Peer origin)
        {
            Entry target = null;
            foreach (Entry entry in roster)
                if (entry.Id == to)
                    target = entry;
            if (origin != null && (to == ToAll || (target != null && target.IsHost)))
                PostData(from, to, data);
            byte[] frame = DataFrame(from, to, data);
            if (to == ToAll)
                Broadcast(frame, origin);
            else if (target != null && target.Peer != null && target.Peer != origin)
                SendTo(target.Peer, frame);
        }

        void ClientLoop()
        {
            try
            {
                while (true)
                {
                    BinaryReader r = host.Receive();
                    byte kind = r.ReadByte();
                    if (kind == Joined)
                        PostJoined(r.ReadByte(), r.ReadString(), r.ReadBoolean(), null);
                    else if (kind == Left)
                    {
                        byte id = r.ReadByte();
                        pending.Enqueue(() => ApplyLeft(id));
                    }
                    else if (kind == Started)
                        pending.Enqueue(() => Raise(GameStarted, new GameStartedEventArgs()));
                    else if (kind == Data)
                    {
                        byte from = r.ReadByte();
                        byte to = r.ReadByte();
                        PostData(from, to, r.ReadBytes(r.ReadInt32()));
                    }
                    else if (kind == End)
                    {
                        PostEnded(NetworkSessionEndReason.HostEndedSession);
                        return;
                    }
                }
            }
            catch (Exception)
            {
                if (!IsDisposed)
                    PostEnded(NetworkSessionEndReason.Disconnected);
            }
        }

        void PostJoined(byte id, string gamertag, bool isHost, SignedInGamer signedInGamer)
        {
            pending.Enqueue(() =>
            {
                NetworkGamer gamer;
                if (signedInGamer != null)
                {
                    LocalNetworkGamer local = new LocalNetworkGamer(this, id, signedInGamer, isHost);
                    localGamers.Add(local);
                    gamer = local;
                }
                else
                    gamer = new NetworkGamer(this, id, gamertag, isHost);
                allGamers.Add(gamer);
                Raise(GamerJoined, new GamerJoinedEventArgs(gamer));
            });
        }

        void ApplyLeft(byte id)
        {
            NetworkGamer gamer = FindGamerById(id);
            if (gamer == null)
                return;
            allGamers.Remove(gamer);
            if (gamer.IsLocal)
                localGamers.Remove((LocalNetworkGamer)gamer);
            Raise(GamerLeft, new GamerLeftEventArgs(gamer));
        }

        void PostData(byte from, byte to, byte[] data)
        {
            pending.Enqueue(() =>
            {
                NetworkGamer sender = FindGamerById(from);
                foreach (LocalNetworkGamer gamer in localGamers)
                    if (to == ToAll || to == gamer.Id)
                        gamer.Deliver(data, sender);
            });
        }

        void PostEnded(NetworkSessionEndReason reason)
        {
            pending.Enqueue(() =>
            {
                if (ended)
                    return;
                ended = true;
                // The gamers across the link leave first, as when their machine goes away.
                foreach (NetworkGamer gamer in new List<NetworkGamer>(allGamers))
                    if (!gamer.IsLocal && !IsDisposed)
                        ApplyLeft(gamer.Id);
                if (!IsDisposed)
                    Raise(SessionEnded, new NetworkSessionEndedEventArgs(reason));
            });
        }

        void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
                handler(this, e);
        }

        // Host only, under the lock.
        void Broadcast(byte[] frame, Peer except)
        {
            foreach (Peer peer in peers)
                if (peer != except)
                    SendTo(peer, frame);
        }

        // A failed write is left to that connection's reader, which sees it close.
        static void SendTo(Peer peer, byte[] frame)
        {
            try
            {
                peer.Send(frame);
            }
            catch (Exception)
            {
            }
        }

        int OpenPublicGamerSlots
        {
            get { return Math.Max(0, MaxGamers - privateGamerSlots - roster.Count); }
        }

        byte[] InfoFrame()
        {
            MemoryStream info = new MemoryStream();
            BinaryWriter w = new BinaryWriter(info);
            w.Write(Info);
            w.Write((byte)SessionType);
            w.Write(!started && !IsDisposed);
            w.Write(OpenPublicGamerSlots);
            WriteProperties(w, SessionProperties);
            return info.ToArray();
        }

        static byte[] DataFrame(byte from, byte to, byte[] data)
        {
            byte[] frame = new byte[7 + data.Length];
            frame[0] = Data;
            frame[1] = from;
            frame[2] = to;
            BitConverter.GetBytes(data.Length).CopyTo(frame, 3);
            data.CopyTo(frame, 7);
            return frame;
        }

        static void WriteProperties(BinaryWriter w, NetworkSessionProperties properties)
        {
            foreach (int? value in properties)
            {
                w.Write(value.HasValue);
                w.Write(value ?? 0);
            }
        }

        static NetworkSessionProperties ReadProperties(BinaryReader r)
        {
            NetworkSessionProperties properties = new NetworkSessionProperties();
            for (int i = 0; i < properties.Count; i++)
            {
                bool hasValue = r.ReadBoolean();
                int value = r.ReadInt32();
                properties[i] = hasValue ? value : (int?)null;
            }
            return properties;
        }

        static List<SignedInGamer> LocalSignedInGamers(int max)
        {
            List<SignedInGamer> locals = new List<SignedInGamer>();
            foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
                if (locals.Count < Math.Max(1, max))
                    locals.Add(signedInGamer);
            if (locals.Count == 0)
                throw new InvalidOperationException("No gamer is signed in.");
            return locals;
        }

        static TcpClient Connect(int port)
        {
            TcpClient client = new TcpClient(Address.AddressFamily);
            if (!client.ConnectAsync(Address, port).Wait(500) || !client.Connected)
            {
                client.Close();
                throw new IOException("No answer on port " + port);
            }
            client.ReceiveTimeout = 2000;
            return client;
        }

        static void StartThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }

        void CheckDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("NetworkSession");
        }

        static IPAddress Address
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("DARTS_NET_ADDRESS");
                return IPAddress.Parse(string.IsNullOrEmpty(value) ? "127.0.0.1" : value);
            }
        }

        static int BasePort
        {
            get
            {
                int port;
                return int.TryParse(Environment.GetEnvironmentVariable("DARTS_NET_PORT"), out port) ? port : 31000;
            }
        }
    }

    public class NetworkException : Exception
    {
        public NetworkException(string message)
            : base(message)
        {
        }
    }
}
