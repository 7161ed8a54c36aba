using UnityEngine;

namespace SofaWorldCore
{
    public class PlayerCustomization : MonoBehaviour
    {
        // 0..1, from the smallest to the largest human model.
        public float scenePoints;
    }
}
