using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: plays the Unity engine's part. It builds a scene in code, as a scene file would, and
/// runs it frame by frame through the engine stand-in's loop.
/// </summary>
public static class Program
{
    private const float Frame = 0.02f;                           // 50 frames a second

    public static void Main()
    {
        // The trigger object of both scripts
        GameObject player = new GameObject("Player");
        player.AddComponent<BoxCollider>();
        player.transform.position = new Vector3(0f, 0f, -20f);

        // A traffic light with one lamp per state
        GameObject[] lamps = { new GameObject("Red"), new GameObject("Yellow"), new GameObject("Green") };
        TrafficLight trafficLight = new GameObject("Traffic Light").AddComponent<TrafficLight>();
        Set(trafficLight, "lights", lamps);

        // Zone 1: one vehicle, driven through its VehicleController
        GameObject car = NewObject("Car", new Vector3(5f, 0f, 0f));
        car.AddComponent<VehicleController>();
        GameObject zone1 = NewObject("Zone 1", new Vector3(0f, 0f, 0f));
        ObjectTriggerVehicleMovement single = zone1.AddComponent<ObjectTriggerVehicleMovement>();
        Set(single, "triggerObject", player);
        Set(single, "targetVehicle", car);
        Set(single, "targetTrafficLight", trafficLight);
        Set(single, "debugMode", true);

        // Zone 2: two vehicles, one with a Rigidbody and one with only a Transform, facing along x
        GameObject truck = NewObject("Truck", new Vector3(25f, 0f, 0f));
        truck.AddComponent<Rigidbody>();
        GameObject bus = NewObject("Bus", new Vector3(25f, 0f, 10f));
        bus.transform.forward = new Vector3(1f, 0f, 0f);
        GameObject zone2 = NewObject("Zone 2", new Vector3(20f, 0f, 0f));
        ObjectTriggerDualVehicleMovement dual = zone2.AddComponent<ObjectTriggerDualVehicleMovement>();
        Set(dual, "triggerObject", player);
        Set(dual, "targetVehicle1", truck);
        Set(dual, "targetVehicle2", bus);
        Set(dual, "targetTrafficLight", trafficLight);
        Set(dual, "debugMode", true);

        for (int frame = 1; frame <= 650; frame++)
        {
            if (frame == 50)
            {
                player.transform.position = zone1.transform.position;
            }
            if (frame == 150)
            {
                player.transform.position = zone2.transform.position;
            }
            if (frame == 450)
            {
                Console.WriteLine("StopVehicleMovement on both zones");
                single.StopVehicleMovement();
                dual.StopVehicleMovement();
            }
            Engine.Step(Frame);
            if (frame % 50 == 0)
            {
                string lit = string.Join(", ", lamps.Where(lamp => lamp.activeSelf).Select(lamp => lamp.name));
                Console.WriteLine($"t={frame * Frame:F0}s  Car {car.transform.position}  Truck {truck.transform.position}  Bus {bus.transform.position}  lit: {lit}");
            }
        }

        Engine.DrawGizmos();
    }

    private static GameObject NewObject(string name, Vector3 position)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = position;
        return gameObject;
    }

    // Sets a [SerializeField] field, as Unity's scene loading does.
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
