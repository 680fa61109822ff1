using UnityEngine;
using Xunit;

public class DualVehicleTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so no two tests share this scene.
    /// </summary>
    private readonly TestScene scene = new TestScene();

    [Fact]
    public void StopBringsBothVehiclesToRestAndRearms()
    {
        ObjectTriggerDualVehicleMovement zone = scene.Zone<ObjectTriggerDualVehicleMovement>(Vector3.zero);
        GameObject vehicle1 = new GameObject("Vehicle 1");
        vehicle1.AddComponent<VehicleController>();
        GameObject vehicle2 = new GameObject("Vehicle 2");
        Rigidbody body = vehicle2.AddComponent<Rigidbody>();
        TestScene.Set(zone, "targetVehicle1", vehicle1);
        TestScene.Set(zone, "targetVehicle2", vehicle2);
        TestScene.Run(0.1f);

        scene.Enter(zone);
        TestScene.Run(0.5f);
        zone.StopVehicleMovement();
        // Vehicle 2 has a Rigidbody, which the engine moves by its velocity every step. Its
        // position can hold over the next 2 s only while that velocity is zero.
        TestScene.Run(0.2f);
        Vector3 position1 = vehicle1.transform.position;
        Vector3 position2 = vehicle2.transform.position;
        TestScene.Run(2f);
        Assert.Equal(position1, vehicle1.transform.position);
        Assert.Equal(position2, vehicle2.transform.position);
        Assert.Equal(Vector3.zero, body.linearVelocity);

        // The engine sends OnTriggerEnter only when a pair newly becomes inside, so the trigger
        // object must leave before a second entry counts.
        scene.Leave();
        scene.Enter(zone);
        TestScene.Run(0.5f);
        Assert.NotEqual(position1, vehicle1.transform.position);
        Assert.NotEqual(position2, vehicle2.transform.position);
    }

    [Fact]
    public void EachVehicleDrivesAtItsOwnSpeedAndDurations()
    {
        ObjectTriggerDualVehicleMovement zone = scene.Zone<ObjectTriggerDualVehicleMovement>(Vector3.zero);
        GameObject vehicle1 = new GameObject("Vehicle 1");
        GameObject vehicle2 = new GameObject("Vehicle 2");
        vehicle2.transform.forward = new Vector3(1f, 0f, 0f);
        TestScene.Set(zone, "targetVehicle1", vehicle1);
        TestScene.Set(zone, "vehicle1MoveSpeed", 5f);
        TestScene.Set(zone, "vehicle1ForwardDuration", 1f);
        TestScene.Set(zone, "vehicle1BackwardDuration", 1f);
        TestScene.Set(zone, "targetVehicle2", vehicle2);
        TestScene.Set(zone, "vehicle2MoveSpeed", 8f);
        TestScene.Set(zone, "vehicle2ForwardDuration", 0.5f);
        TestScene.Set(zone, "vehicle2BackwardDuration", 0.5f);
        TestScene.Set(zone, "infiniteMovement", false);
        TestScene.Run(0.1f);

        scene.Enter(zone);
        TestScene.Run(0.5f);
        // Vehicle 1 faces z by default, so 5 × 0.5 s = 2.5; vehicle 2 faces x, so 8 × 0.5 s = 4.
        // The 0.2 slack absorbs the frame steps.
        Assert.Equal(2.5f, vehicle1.transform.position.z, 0.2f);
        Assert.Equal(4f, vehicle2.transform.position.x, 0.2f);

        TestScene.Run(0.5f);
        Assert.Equal(5f, vehicle1.transform.position.z, 0.2f);

        // At 1.4 s vehicle 1 has not yet started back, while vehicle 2, out 0.5 s and back 0.5 s,
        // is at 0 again.
        TestScene.Run(0.4f);
        Assert.Equal(5f, vehicle1.transform.position.z, 0.2f);
        Assert.Equal(0f, vehicle2.transform.position.x, 0.2f);

        // By 2.9 s, vehicle 1's 1 s leg back at speed 5 has returned it to 0.
        TestScene.Run(1.5f);
        Assert.Equal(0f, vehicle1.transform.position.z, 0.2f);
    }

    [Fact]
    public void OneCycleEndsTheRunAndCooldownHoldsBackANewTrigger()
    {
        ObjectTriggerDualVehicleMovement zone = scene.Zone<ObjectTriggerDualVehicleMovement>(Vector3.zero);
        GameObject vehicle1 = new GameObject("Vehicle 1");
        TestScene.Set(zone, "targetVehicle1", vehicle1);
        TestScene.Set(zone, "vehicle1ForwardDuration", 1f);
        TestScene.Set(zone, "vehicle1BackwardDuration", 1f);
        TestScene.Set(zone, "infiniteMovement", false);
        TestScene.Set(zone, "canTriggerMultipleTimes", true);
        TestScene.Run(0.1f);

        scene.CheckCooldownHoldsBackANewTrigger(zone, vehicle1);
    }
}
