// A plain stand-in for the Unity engine, written from this project's calls: time, logging, gizmos,
// attributes and coroutine waits, with only the members that the project uses. It is not Unity's code.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Each draw prints one line in place of the Scene view: the shape, its colour and its world points.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            Draw("DrawWireCube", matrix.MultiplyPoint(center) + " size " + size);
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            Draw("DrawWireSphere", matrix.MultiplyPoint(center) + " radius " + radius);
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Draw("DrawLine", matrix.MultiplyPoint(from) + " -> " + matrix.MultiplyPoint(to));
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
            Draw("DrawRay", matrix.MultiplyPoint(from) + " -> " + matrix.MultiplyPoint(from + direction));
        }

        private static void Draw(string shape, string points)
        {
            Console.WriteLine("Gizmos." + shape + " " + color + " " + points);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
