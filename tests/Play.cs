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
}
