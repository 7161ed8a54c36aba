/*
 * Base class whose isLocalPlayer compares this object with PlayerRemoteSetup's recorded local
 * player.
 */
using UnityEngine;

namespace SofaWorldCore
{
    public class Player_MonoBehaviour : MonoBehaviour
    {
        protected bool isLocalPlayer
        {
            get { return gameObject == PlayerRemoteSetup.localPlayerInstance; }
        }
    }
}
