// Does the engine's part for the tests: builds a scene as its asset would (objects and serialized
// fields first, Awake after), steps frames, and reads what was played, logged or signalled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Uno;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
    // A fresh start of the program: the engine, the global signals and the fishing signals begin empty.
    public static void Load(Action build)
    {
        EngineLoop.Reset();
        SignalManager.Instance.Get<System.Collections.IDictionary>("m_signals").Clear();
        FishSignal.Instance.Get<System.Collections.IDictionary>("m_signals").Clear();
        SceneManager.RegisterScene("Test", build);
        SceneManager.LoadScene("Test");
    }

    public static T Add<T>(GameObject go = null) where T : Component => (go ?? new GameObject(typeof(T).Name)).AddComponent<T>();

    public static GameObject Child(Transform parent, string name = "child")
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static FieldInfo Field(Type t, string name) =>
        t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(t.BaseType, name);

    public static T Set<T>(this T target, string field, object value) { Field(target.GetType(), field).SetValue(target, value); return target; }
    public static V Get<V>(this object target, string field) => (V)Field(target.GetType(), field).GetValue(target);

    public static void Step(int frames = 1, float seconds = 1f / 60f)
    {
        for (int i = 0; i < frames; i++) EngineLoop.Step(seconds);
    }

    public static void Wand(TiltFive.Input.WandButton button, bool down) => TiltFive.Input.SetButton(button, down);

    public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(1000 * seconds), 1, 1000, false);

    public static AudioManager Audio(GameObject go, params string[] clips) =>
        Add<AudioManager>(go).Set("m_clips", clips.Select(c => Clip(c)).ToList());

    // The managers that a scene keeps for input and sound, on one object.
    public static GameObject Globals(params string[] clips)
    {
        GameObject globals = new GameObject("Globals");
        Add<InputManager>(globals);
        Audio(globals, clips);
        return globals;
    }

    // Names of the clips that the AudioManager is playing now.
    public static string[] Playing() => AudioManager.Instance.GetComponentsInChildren<AudioSource>()
        .Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

    public static string Console(Action action)
    {
        TextWriter before = System.Console.Out;
        StringWriter writer = new StringWriter();
        System.Console.SetOut(writer);
        try { action(); }
        finally { System.Console.SetOut(before); }
        return writer.ToString();
    }

    // Records each emit of the signal (with its value for a typed one) until the next scene is built.
    public static List<T> Listen<T>(string signal)
    {
        List<T> heard = new List<T>();
        SignalManager.Instance.SubscribeToSignal<T>(signal, heard.Add);
        return heard;
    }

    public static List<string> Listen(string signal)
    {
        List<string> heard = new List<string>();
        SignalManager.Instance.SubscribeToSignal(signal, () => heard.Add(signal));
        return heard;
    }
}
