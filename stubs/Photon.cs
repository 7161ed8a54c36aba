// Stand-in for Photon PUN 2 and its server: one client runs here, and the server has no other clients.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName;

        public Player(string nickName)
        {
            NickName = nickName;
        }
    }
}

namespace Photon.Pun
{
    using Photon.Realtime;

    public static class PhotonNetwork
    {
        // The server's latest stream of each view, by ViewID.
        internal static Dictionary<int, object[]> streams = new Dictionary<int, object[]>();

        public static bool IsConnected { get; private set; }
        public static Player LocalPlayer { get; } = new Player("");

        public static string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public static bool ConnectUsingSettings()
        {
            streams.Clear();
            IsConnected = true;
            return true;
        }

        public static void Disconnect()
        {
            IsConnected = false;
        }
    }

    public enum RpcTarget
    {
        All
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public struct PhotonMessageInfo
    {
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    // Values come out in the order they went in.
    public class PhotonStream
    {
        Queue<object> data;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            data = new Queue<object>(incomingData ?? new object[0]);
        }

        public bool IsWriting { get; }

        public void SendNext(object obj) { data.Enqueue(obj); }
        public object ReceiveNext() { return data.Dequeue(); }
        public object[] ToArray() { return data.ToArray(); }
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;

        // No owner: a scene object, which this client controls.
        public Player Owner { get; private set; }

        public bool IsMine
        {
            get { return Owner == null || Owner == PhotonNetwork.LocalPlayer; }
        }

        public void TransferOwnership(Player newOwner)
        {
            Owner = newOwner;
        }

        // The server grants it.
        public void RequestOwnership()
        {
            Owner = PhotonNetwork.LocalPlayer;
        }

        // There are no other clients, so All runs it once, here.
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (var c in gameObject.components.ToArray())
                foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == methodName && m.IsDefined(typeof(PunRPC)))
                        m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, parameters, null);
        }

        // The owner's observed components write the view's stream; every other copy of the view reads it.
        void Update()
        {
            var observed = gameObject.components.OfType<IPunObservable>().ToList();
            if (IsMine)
            {
                var stream = new PhotonStream(true, null);
                observed.ForEach(o => o.OnPhotonSerializeView(stream, new PhotonMessageInfo()));
                PhotonNetwork.streams[ViewID] = stream.ToArray();
            }
            else if (PhotonNetwork.streams.TryGetValue(ViewID, out var data))
            {
                var stream = new PhotonStream(false, data);
                observed.ForEach(o => o.OnPhotonSerializeView(stream, new PhotonMessageInfo()));
            }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}
