using System.Collections.Generic;
using UnityEngine;

namespace SofaWorldCore
{
    /// <summary>
    /// Keeps triggers for the local player's animator until its next update.
    /// </summary>
    public class PlayerAnimator : MonoBehaviour
    {
        private static List<string> triggers = new List<string>();

        public static void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public static void UpdateTriggers(Animator animator)
        {
            foreach (var trigger in triggers)
                animator.SetTrigger(trigger);
            triggers.Clear();
        }
    }
}
