// Stand-in for the Unity engine: the host's controls. Runs frames, feeds input and clears the scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // One frame: Start, Update, coroutines, trigger messages, audio, end of frame; keys pressed for it are released.
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started))
                if (b.live && b.enabled && !b.destroyed)
                {
                    b.started = true;
                    b.Send("Start", new object[0]);
                }
            foreach (var b in behaviours)
                if (b.started && b.live && b.enabled && !b.destroyed)
                    b.Send("Update", new object[0]);
            Resume(false);
            // Only Start and Update go out here, with no FixedUpdate or LateUpdate. Trigger
            // messages come after Update and need no Rigidbody, whereas Unity sends them from its
            // physics step before Update and only when one of the two colliders has a Rigidbody.
            Triggers();
            foreach (var source in behaviours.OfType<AudioSource>())
                source.Advance(deltaTime);
            Resume(true);
            Input.keysDown.Clear();
            Input.buttonsDown.Clear();
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in Coroutine.waiting.ToArray())
                if (c.endOfFrame == endOfFrame && (endOfFrame || c.frame < Time.frameCount))
                    c.Step();
        }

        // OnTriggerEnter, Stay and Exit go to both objects while a collider overlaps a trigger.
        static void Triggers()
        {
            var colliders = Collider.Active().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach (var pair in now)
                Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2))
                Touch(pair, "OnTriggerExit");
            touching = now;
        }

        static void Touch((Collider a, Collider b) pair, string message)
        {
            pair.a.gameObject.SendMessage(message, pair.b);
            pair.b.gameObject.SendMessage(message, pair.a);
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void HoldButton(string buttonName, bool held)
        {
            if (held && Input.buttons.Add(buttonName))
                Input.buttonsDown.Add(buttonName);
            if (!held)
                Input.buttons.Remove(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        // Destroys the scene and forgets input, time and prefs.
        public static void Clear()
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null).ToList())
                Object.Destroy(go);
            Coroutine.waiting.Clear();
            touching.Clear();
            Input.keysDown.Clear();
            Input.buttons.Clear();
            Input.buttonsDown.Clear();
            Input.axes.Clear();
            PlayerPrefs.values.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
        }
    }
}
