using UnityEngine;

namespace Photon.Pun.Demo.Procedural
{
    /// <summary>
    /// Syncs whether the player drives: the owner writes its PlayerGTA mode, other clients read it.
    /// </summary>
    public class KutPhoton : MonoBehaviourPunCallbacks, IPunObservable
    {
        public bool isCar;

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                isCar = GetComponent<PlayerGTA>().GetPlayerMode() == PlayerGTA.PlayerMode.Car;
                stream.SendNext(isCar);
            }
            else
            {
                isCar = (bool)stream.ReceiveNext();
            }
        }
    }
}
