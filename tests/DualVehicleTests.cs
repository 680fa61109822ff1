using UnityEngine;
using Xunit;

public class DualVehicleTests
{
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
        TestScene.Run(0.2f);
        Vector3 position1 = vehicle1.transform.position;
        Vector3 position2 = vehicle2.transform.position;
        TestScene.Run(2f);
        Assert.Equal(position1, vehicle1.transform.position);
        Assert.Equal(position2, vehicle2.transform.position);
        Assert.Equal(Vector3.zero, body.linearVelocity);

        scene.Leave();
        scene.Enter(zone);
        TestScene.Run(0.5f);
        Assert.NotEqual(position1, vehicle1.transform.position);
        Assert.NotEqual(position2, vehicle2.transform.position);
    }
}
