/*
 * Empty component; GameScene adds one to each player without settings.
 */
using UnityEngine;

namespace SofaWorldCore
{
    public class CameraZoomControl : MonoBehaviour
    {
    }
}
