using UnityEngine;
using Xunit;

// What both scripts share: the traffic light, the set-up at Start and the gizmos.
public class SceneTests
{
    private readonly TestScene scene = new TestScene();

    /// <summary>
    /// The lamps go in Red, Yellow, Green order, so index 2 is the lamp TrafficLight lights in
    /// state 2.
    /// </summary>
    private static GameObject[] Lamps(TrafficLight trafficLight)
    {
        GameObject[] lamps = { new GameObject("Red"), new GameObject("Yellow"), new GameObject("Green") };
        TestScene.Set(trafficLight, "lights", lamps);
        return lamps;
    }

    private static bool[] Lit(GameObject[] lamps)
    {
        return new[] { lamps[0].activeSelf, lamps[1].activeSelf, lamps[2].activeSelf };
    }

    [Fact]
    public void TriggerHoldsTheTrafficLightOnGreen()
    {
        ObjectTriggerVehicleMovement single = scene.Zone<ObjectTriggerVehicleMovement>(Vector3.zero);
        ObjectTriggerDualVehicleMovement dual = scene.Zone<ObjectTriggerDualVehicleMovement>(new Vector3(10f, 0f, 0f));
        TrafficLight light1 = new GameObject("Light 1").AddComponent<TrafficLight>();
        TrafficLight light2 = new GameObject("Light 2").AddComponent<TrafficLight>();
        GameObject[] lamps1 = Lamps(light1);
        GameObject[] lamps2 = Lamps(light2);
        TestScene.Set(single, "targetVehicle", new GameObject("Vehicle 1"));
        TestScene.Set(single, "targetTrafficLight", light1);
        TestScene.Set(dual, "targetVehicle1", new GameObject("Vehicle 2"));
        TestScene.Set(dual, "targetTrafficLight", light2);
        // 0.1 s is well inside state 0's 3 s, so only the red lamp is on.
        TestScene.Run(0.1f);
        Assert.Equal(new[] { true, false, false }, Lit(lamps1));

        scene.Enter(single);
        scene.Enter(dual);
        // After the entries, both lights show green at once, without waiting for their own cycle.
        TestScene.Run(0.1f);
        Assert.Equal(new[] { false, false, true }, Lit(lamps1));
        Assert.Equal(new[] { false, false, true }, Lit(lamps2));

        // A free-running light would leave green after 3 s, so still being on green at 8 s shows
        // the trigger holds it.
        TestScene.Run(8f);
        Assert.Equal(new[] { false, false, true }, Lit(lamps1));
        Assert.Equal(new[] { false, false, true }, Lit(lamps2));
    }

    [Fact]
    public void StartAddsATriggerColliderAndDisablesAScriptWithoutVehicle()
    {
        ObjectTriggerVehicleMovement single = scene.Zone<ObjectTriggerVehicleMovement>(Vector3.zero);
        ObjectTriggerDualVehicleMovement dual = scene.Zone<ObjectTriggerDualVehicleMovement>(new Vector3(10f, 0f, 0f));
        ObjectTriggerVehicleMovement withVehicle = scene.Zone<ObjectTriggerVehicleMovement>(new Vector3(20f, 0f, 0f));
        // The single zone reports only its missing vehicle, so it has a trigger object; clearing
        // the dual zone's trigger object makes that zone report both faults.
        TestScene.Set(dual, "triggerObject", null);
        TestScene.Set(withVehicle, "targetVehicle", new GameObject("Vehicle"));
        // One Step is enough, because the engine calls each running behaviour's Start in its first
        // step; the errors come in creation order.
        string[] errors = TestScene.Printed(() => Engine.Step(TestScene.Frame)).errors;

        Assert.True(single.gameObject.GetComponent<BoxCollider>().isTrigger);
        Assert.True(dual.gameObject.GetComponent<BoxCollider>().isTrigger);
        // Disabled scripts drop out of Update, though the engine still sends them OnTriggerEnter.
        Assert.False(single.enabled);
        Assert.False(dual.enabled);
        Assert.True(withVehicle.enabled);
        Assert.Equal(new[]
        {
            "ObjectTriggerVehicleMovement: 대상 차량이 설정되지 않았습니다.",
            "ObjectTriggerDualVehicleMovement: 트리거할 오브젝트가 설정되지 않았습니다.",
            "ObjectTriggerDualVehicleMovement: 대상 차량이 하나도 설정되지 않았습니다.",
        }, errors);
    }

    [Fact]
    public void GizmosDrawTheZoneAndTheLinesToTriggerObjectAndVehicles()
    {
        ObjectTriggerDualVehicleMovement zone = scene.Zone<ObjectTriggerDualVehicleMovement>(new Vector3(2f, 0f, 3f));
        GameObject vehicle1 = new GameObject("Vehicle 1");
        vehicle1.transform.position = new Vector3(6f, 0f, 3f);
        GameObject vehicle2 = new GameObject("Vehicle 2");
        vehicle2.transform.position = new Vector3(2f, 0f, 8f);
        vehicle2.transform.forward = new Vector3(1f, 0f, 0f);
        TestScene.Set(zone, "targetVehicle1", vehicle1);
        TestScene.Set(zone, "targetVehicle2", vehicle2);
        ObjectTriggerVehicleMovement single = scene.Zone<ObjectTriggerVehicleMovement>(Vector3.zero);
        GameObject sphereZone = new GameObject("Sphere zone");
        sphereZone.transform.position = new Vector3(20f, 0f, 0f);
        sphereZone.AddComponent<Collider>();
        TestScene.Set(single, "triggerCollider", sphereZone);
        TestScene.Set(single, "targetVehicle", vehicle1);
        // The Step runs Start before the gizmos are drawn.
        Engine.Step(TestScene.Frame);
        string[] lines = TestScene.Printed(Engine.DrawGizmos).output;

        // The dual zone draws first, having been made first: its yellow cube, then a green line
        // from the trigger object at (0, 0, -50). Each vehicle then gets a radius 0.5 sphere and a
        // 2-unit ray along its forward, blue with a cyan link for vehicle 1 and red with a magenta
        // link for vehicle 2. With triggerCollider set, the single zone draws a radius 1 sphere at
        // that object and runs its lines from there, not from its own origin.
        Assert.Equal(new[]
        {
            "Gizmos.DrawWireCube RGBA(1.000, 1.000, 0.000, 1.000) (2.00, 0.00, 3.00) size (1.00, 1.00, 1.00)",
            "Gizmos.DrawLine RGBA(0.000, 1.000, 0.000, 1.000) (0.00, 0.00, -50.00) -> (2.00, 0.00, 3.00)",
            "Gizmos.DrawWireSphere RGBA(0.000, 0.000, 1.000, 1.000) (6.00, 0.00, 3.00) radius 0.5",
            "Gizmos.DrawRay RGBA(0.000, 0.000, 1.000, 1.000) (6.00, 0.00, 3.00) -> (6.00, 0.00, 5.00)",
            "Gizmos.DrawLine RGBA(0.000, 1.000, 1.000, 1.000) (2.00, 0.00, 3.00) -> (6.00, 0.00, 3.00)",
            "Gizmos.DrawWireSphere RGBA(1.000, 0.000, 0.000, 1.000) (2.00, 0.00, 8.00) radius 0.5",
            "Gizmos.DrawRay RGBA(1.000, 0.000, 0.000, 1.000) (2.00, 0.00, 8.00) -> (4.00, 0.00, 8.00)",
            "Gizmos.DrawLine RGBA(1.000, 0.000, 1.000, 1.000) (2.00, 0.00, 3.00) -> (2.00, 0.00, 8.00)",
            "Gizmos.DrawWireSphere RGBA(1.000, 1.000, 0.000, 1.000) (20.00, 0.00, 0.00) radius 1",
            "Gizmos.DrawLine RGBA(0.000, 1.000, 0.000, 1.000) (0.00, 0.00, -50.00) -> (20.00, 0.00, 0.00)",
            "Gizmos.DrawWireSphere RGBA(0.000, 0.000, 1.000, 1.000) (6.00, 0.00, 3.00) radius 0.5",
            "Gizmos.DrawRay RGBA(0.000, 0.000, 1.000, 1.000) (6.00, 0.00, 3.00) -> (6.00, 0.00, 5.00)",
            "Gizmos.DrawLine RGBA(0.000, 1.000, 1.000, 1.000) (20.00, 0.00, 0.00) -> (6.00, 0.00, 3.00)",
        }, lines);
    }
}
