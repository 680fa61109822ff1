/*
 * Runs the one-vehicle zone with speed 5, 1 s out, 1 s back and a 0.5 s pause. It checks a vehicle
 * moved by its Transform, by its VehicleController and by its Rigidbody, that only the trigger
 * object starts a run, the cooldown, and the stop. The vehicle starts at x = 10 facing z, so
 * forward travel shows on z alone.
 */
using UnityEngine;
using Xunit;

public class SingleVehicleTests
{
    private readonly TestScene scene = new TestScene();

    /// <summary>
    /// infiniteMovement is false unless asked for, so a run ends after one out-and-back cycle.
    /// </summary>
    private ObjectTriggerVehicleMovement Zone(GameObject vehicle, bool infiniteMovement = false)
    {
        ObjectTriggerVehicleMovement zone = scene.Zone<ObjectTriggerVehicleMovement>(Vector3.zero);
        TestScene.Set(zone, "targetVehicle", vehicle);
        TestScene.Set(zone, "moveSpeed", 5f);
        TestScene.Set(zone, "forwardDuration", 1f);
        TestScene.Set(zone, "backwardDuration", 1f);
        TestScene.Set(zone, "pauseDuration", 0.5f);
        TestScene.Set(zone, "infiniteMovement", infiniteMovement);
        return zone;
    }

    private static GameObject Vehicle()
    {
        GameObject vehicle = new GameObject("Vehicle");
        vehicle.transform.position = new Vector3(10f, 0f, 0f);
        return vehicle;
    }

    [Fact]
    public void TransformVehicleDrivesForwardThenBack()
    {
        GameObject vehicle = Vehicle();
        ObjectTriggerVehicleMovement zone = Zone(vehicle);
        TestScene.Run(0.1f);

        scene.Enter(zone);
        TestScene.Run(1f);
        Assert.Equal(5f, vehicle.transform.position.z, 0.2f);

        TestScene.Run(2f);
        // Out 1 s, pause 0.5 s and back 1 s end by 2.5 s, so at 3 s the vehicle is home at z = 0
        // and x has never changed.
        Assert.Equal(0f, vehicle.transform.position.z, 0.2f);
        Assert.Equal(10f, vehicle.transform.position.x, 0.001f);
    }

    [Fact]
    public void ControllerVehicleIsDrivenThroughItsController()
    {
        GameObject vehicle = Vehicle();
        vehicle.AddComponent<VehicleController>();
        Rigidbody body = vehicle.AddComponent<Rigidbody>();
        ObjectTriggerVehicleMovement zone = Zone(vehicle);
        TestScene.Run(0.1f);

        scene.Enter(zone);
        TestScene.Run(1f);
        Assert.Equal(5f, vehicle.transform.position.z, 0.2f);
        // The velocity stays zero, so with a VehicleController present the motion comes through
        // the controller, not the Rigidbody.
        Assert.Equal(Vector3.zero, body.linearVelocity);

        TestScene.Run(2.5f);
        Vector3 end = vehicle.transform.position;
        Assert.Equal(0f, end.z, 0.2f);
        TestScene.Run(1f);
        // VehicleController keeps applying its last command every Update, so a vehicle that stays
        // still means the run's last command halts it.
        Assert.Equal(end, vehicle.transform.position);
        Assert.Equal(Vector3.zero, body.linearVelocity);
    }

    [Fact]
    public void CooldownHoldsBackANewTrigger()
    {
        GameObject vehicle = Vehicle();
        ObjectTriggerVehicleMovement zone = Zone(vehicle);
        TestScene.Set(zone, "canTriggerMultipleTimes", true);
        TestScene.Set(zone, "triggerCooldown", 1f);
        TestScene.Run(0.1f);

        scene.CheckCooldownHoldsBackANewTrigger(zone, vehicle);
    }

    [Fact]
    public void RigidbodyVehicleGetsVelocityAlongItsForward()
    {
        GameObject vehicle = Vehicle();
        vehicle.transform.forward = new Vector3(1f, 0f, 0f);
        Rigidbody body = vehicle.AddComponent<Rigidbody>();
        ObjectTriggerVehicleMovement zone = Zone(vehicle);
        TestScene.Run(0.1f);

        scene.Enter(zone);
        TestScene.Run(0.5f);
        // Times count from the entry: moving out at 0.5 s, paused at 1.25 s, moving back at 2 s
        // and stopped at 3.5 s. By then, 5 × 1 s out and 5 × 1 s back nets x = 10 again.
        Assert.Equal(new Vector3(5f, 0f, 0f), body.linearVelocity);
        TestScene.Run(0.75f);
        Assert.Equal(Vector3.zero, body.linearVelocity);
        TestScene.Run(0.75f);
        Assert.Equal(new Vector3(-5f, 0f, 0f), body.linearVelocity);
        TestScene.Run(1.5f);
        Assert.Equal(Vector3.zero, body.linearVelocity);
        Assert.Equal(10f, vehicle.transform.position.x, 0.2f);
    }

    [Fact]
    public void OnlyTheTriggerObjectStartsOneRun()
    {
        GameObject vehicle = Vehicle();
        ObjectTriggerVehicleMovement zone = Zone(vehicle);
        GameObject stranger = new GameObject("Stranger");
        stranger.AddComponent<BoxCollider>();
        TestScene.Run(0.1f);

        // The stranger has a collider, so the engine sends its entry, but it is not the trigger
        // object.
        stranger.transform.position = zone.transform.position;
        TestScene.Run(0.5f);
        Assert.Equal(0f, vehicle.transform.position.z);

        scene.Enter(zone);
        TestScene.Run(0.2f);
        scene.Leave();
        scene.Enter(zone);
        TestScene.Run(0.8f);
        // The re-entry at 0.2 s neither restarts nor doubles the run: 1 s at speed 5 still gives
        // 5.
        Assert.Equal(5f, vehicle.transform.position.z, 0.2f);

        TestScene.Run(3f);
        scene.Leave();
        scene.Enter(zone);
        TestScene.Run(0.5f);
        // With canTriggerMultipleTimes left unset, an entry after the first run has ended starts
        // nothing.
        Assert.Equal(0f, vehicle.transform.position.z, 0.2f);
    }

    [Fact]
    public void StopEndsTheRunAndRearmsTheTrigger()
    {
        GameObject vehicle = Vehicle();
        ObjectTriggerVehicleMovement zone = Zone(vehicle, infiniteMovement: true);
        TestScene.Run(0.1f);

        scene.Enter(zone);
        TestScene.Run(0.5f);
        zone.StopVehicleMovement();
        // One Step lets the run act on the stop before the stopped position is read.
        Engine.Step(TestScene.Frame);
        float stopped = vehicle.transform.position.z;
        TestScene.Run(1f);
        Assert.Equal(stopped, vehicle.transform.position.z);

        scene.Leave();
        scene.Enter(zone);
        TestScene.Run(0.5f);
        // A fresh entry after the stop starts a new run: 0.5 s at speed 5 adds 2.5.
        Assert.Equal(stopped + 2.5f, vehicle.transform.position.z, 0.2f);

        // An entry just after a stop, before the run has seen it, starts no second run
        scene.Leave();
        zone.StopVehicleMovement();
        scene.Enter(zone);
        stopped = vehicle.transform.position.z;
        TestScene.Run(1f);
        Assert.Equal(stopped, vehicle.transform.position.z);
    }
}
