// Stand-in for the Unity engine: Time, Debug, Screen, Input (the mouse), Application, Random, LayerMask.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, levelStart;
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledTimeD;
        public static float timeSinceLevelLoad => (float)(timeD - levelStart);
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public static class Screen
    {
        /// <summary>
        /// In this stub the screen size stays at 1136 by 640 unless code assigns these fields,
        /// unlike Unity, which reports the real screen.
        /// </summary>
        public static int width = 1136, height = 640;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool down;
        // True for the one frame in which the host taps the screen (Pointer.Tap at a screen point); it has no other button.
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40 }

    public static class Application
    {
        /// <summary>
        /// In this stub this is English unless assigned, unlike Unity, which reports the device's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Decal", "Fog" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }
}
