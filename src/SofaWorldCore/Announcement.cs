using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SofaWorldCore
{
    /// <summary>
    /// Shows the queued messages on the HUD one after another, showTime seconds each.
    /// </summary>
    public class Announcement : MonoBehaviour
    {
        private static Queue<string> queue = new Queue<string>();
        private static string latest;

        public Text text;
        public float showTime = 3f;
        private float timer;

        public static string announcement
        {
            get { return latest; }
            set
            {
                latest = value;
                queue.Enqueue(value);
            }
        }

        void Awake()
        {
            // Messages of an earlier scene are not shown.
            queue.Clear();
        }

        void Update()
        {
            timer -= Time.deltaTime;
            if (timer > 0)
                return;

            if (queue.Count > 0)
            {
                text.text = queue.Dequeue();
                timer = showTime;
            }
            else
            {
                text.text = "";
            }
        }
    }
}
