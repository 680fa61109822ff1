using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time, each in a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A scene built in code as the example builds it: a trigger object with a BoxCollider, and zones
/// holding the scripts, run frame by frame through Engine.Step.
/// </summary>
internal sealed class TestScene
{
    public const float Frame = 0.02f;
    private static readonly Vector3 away = new Vector3(0f, 0f, -50f);

    public readonly GameObject player;

    public TestScene()
    {
        Engine.NewScene();
        player = new GameObject("Player");
        player.AddComponent<BoxCollider>();
        player.transform.position = away;
    }

    // A zone object holding the script, with the player as its trigger object.
    public T Zone<T>(Vector3 position) where T : MonoBehaviour, new()
    {
        GameObject zone = new GameObject("Zone " + typeof(T).Name);
        zone.transform.position = position;
        T script = zone.AddComponent<T>();
        Set(script, "triggerObject", player);
        return script;
    }

    // Sets a [SerializeField] field, as Unity's scene loading does.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public void Enter(Component zone)
    {
        player.transform.position = zone.transform.position;
        Engine.Step(Frame);
    }

    public void Leave()
    {
        player.transform.position = away;
        Engine.Step(Frame);
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
        }
    }

    // With 1 s moves at 5 units/s, 0.5 s pauses and a 1 s cooldown: a one-cycle run ends at 3 s, an
    // entry during the cooldown is ignored, and one after it starts a new run.
    public void CheckCooldownHoldsBackANewTrigger(Component zone, GameObject vehicle)
    {
        Enter(zone);
        Run(3.2f);
        Leave();
        Enter(zone);
        Run(0.5f);
        Assert.Equal(0f, vehicle.transform.position.z, 0.2f);

        Run(0.5f);
        Leave();
        Enter(zone);
        Run(0.5f);
        Assert.Equal(2.5f, vehicle.transform.position.z, 0.2f);
    }

    // Runs the action with the console captured: its output lines (Debug.Log, gizmos) and error lines (Debug.LogError).
    public static (string[] output, string[] errors) Printed(Action action)
    {
        StringWriter output = new StringWriter();
        StringWriter errors = new StringWriter();
        TextWriter oldOutput = Console.Out;
        TextWriter oldErrors = Console.Error;
        Console.SetOut(output);
        Console.SetError(errors);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(oldOutput);
            Console.SetError(oldErrors);
        }
        return (Lines(output), Lines(errors));
    }

    private static string[] Lines(StringWriter writer)
    {
        return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }
}
