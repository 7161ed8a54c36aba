/*
 * Empty component; GameScene adds one to each player root.
 */
using UnityEngine;

namespace SofaWorldCore
{
    public class Respawn : MonoBehaviour
    {
    }
}
