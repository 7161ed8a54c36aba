/*
 * Records the owning client's player object and view in statics at Awake, and clears them on
 * destroy only while they still point at this object. Its PunRPC methods are reached by name
 * through PhotonView.RPC. Disconnect and account reload act only on the client whose nickname
 * matches, while DisconnectAll and announcements act on every client.
 */
using Photon.Pun;
using UnityEngine;

namespace SofaWorldCore
{
    /// <summary>
    /// Knows the local player and receives the admin panel's calls.
    /// </summary>
    public class PlayerRemoteSetup : MonoBehaviourPunCallbacks
    {
        public static GameObject localPlayerInstance;
        public static PhotonView localPlayerPhotonView;

        void Awake()
        {
            if (photonView.IsMine)
            {
                localPlayerInstance = gameObject;
                localPlayerPhotonView = photonView;
            }
        }

        public void OnDestroy()
        {
            // The check keeps a remote copy's destruction from clearing the local player.
            if (localPlayerInstance == gameObject)
            {
                localPlayerInstance = null;
                localPlayerPhotonView = null;
            }
        }

        [PunRPC]
        void RPC_Announcement(string message)
        {
            Announcement.announcement = message;
        }

        [PunRPC]
        void RPC_Disconnect(string nickName)
        {
            if (PhotonNetwork.NickName == nickName)
                PhotonNetwork.Disconnect();
        }

        [PunRPC]
        void RPC_DisconnectAll()
        {
            PhotonNetwork.Disconnect();
        }

        [PunRPC]
        void RPC_UpdateAccountData(string nickName)
        {
            if (PhotonNetwork.NickName == nickName)
                PlayerData.currentUser.ReloadAccountData();
        }
    }
}
