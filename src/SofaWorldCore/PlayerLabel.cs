using UnityEngine;
using UnityEngine.UI;

namespace SofaWorldCore
{
    /// <summary>
    /// The name above the player's head.
    /// </summary>
    public class PlayerLabel : MonoBehaviour
    {
        public Text text;

        public void SetName(string name)
        {
            text.text = name;
        }
    }
}
