using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one running scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the start as a player would: scene 0, a click into a scene, then typed lines.
static class Game
{
    public static void Open(string scene)
    {
        Program.Begin();
        Play("click " + scene, "wait 0.1");
    }

    public static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    public static string[] Repeat(string line, int times) => Enumerable.Repeat(line, times).ToArray();

    public static GameObject Find(string name) => Program.Find(name);

    public static T Get<T>(string name) => Find(name).GetComponent<T>();

    public static T Field<T>(object target, string name) => (T)Info(target, name).GetValue(target);

    public static void SetField(object target, string name, object value) => Info(target, name).SetValue(target, value);

    static FieldInfo Info(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
}
