/*
 * An admin panel that sends RPCs, built from text in UI fields, through the local player's
 * PhotonView to every client, the sender included. Empty fields send nothing, and DisconnectAll
 * fires only when its field reads exactly YOLO. Start merely logs missing references.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class RPCController : MonoBehaviour
{
    

    public Text inputAnnouncement;
    public Text inputUpdateAccountData;
    public Text inputDisconnect;
    public Text inputDisconnectAll;

    void Start()
    {
        if (inputAnnouncement == null || inputUpdateAccountData == null || inputDisconnect == null || inputDisconnectAll == null)
        {
            Debug.LogError("RPCController has null references in editor");
        }
    }

    public void RPC_Send_Announcement()
    {
        // Needs the local player's PhotonView to exist before any send.
        if (inputAnnouncement.text != "")
            SofaWorldCore.PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_Announcement", RpcTarget.All, inputAnnouncement.text);
    }
    public void RPC_Send_Disconnect()
    {
        if (inputDisconnect.text != "")
            SofaWorldCore.PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_Disconnect", RpcTarget.All, inputDisconnect.text);
    }
    public void RPC_Send_DisconnectAll()
    {
        // DisconnectAll carries no argument; the field text acts only as a confirmation.
        if (inputDisconnectAll.text == "YOLO")
            SofaWorldCore.PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_DisconnectAll", RpcTarget.All);
    }
    public void RPC_Send_UpdateAccountData()
    {
        if (inputUpdateAccountData.text != "")
            SofaWorldCore.PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_UpdateAccountData", RpcTarget.All, inputUpdateAccountData.text);
    }
}
