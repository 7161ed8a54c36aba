using System;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // A fresh scene after its first frame; `saved` runs before it loads, as prefs saved by an earlier session.
    public static GameObject Load(string nickName = "Speler", Action saved = null)
    {
        Host.Clear();
        saved?.Invoke();
        GameScene.Load(nickName);
        Frames(1);
        return TTStayinAlive.LocalPlayerInstance;
    }

    public static void Frames(int count, float deltaTime = GameScene.FrameTime)
    {
        for (int i = 0; i < count; i++)
            Host.Frame(deltaTime);
    }

    public static void Press(KeyCode key)
    {
        Host.PressKey(key);
        Frames(1);
    }

    // Runs frames until the source stops, and returns its time in the last frame it played.
    public static float UntilStopped(AudioSource source)
    {
        float last = 0;
        while (source.isPlaying)
        {
            last = source.time;
            Frames(1, 0.1f);
        }
        return last;
    }
}
