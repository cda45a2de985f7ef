// Stand-in for the Unity engine: only the members that SendLogKit and its start use.
using System;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android,
    }

    public static class Application
    {
        // Plays the iOS player, which links the native plug-in into itself as "__Internal".
        static Application()
        {
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
                name == "__Internal" ? NativeLibrary.Load("UnitySendLogKit", assembly, null) : IntPtr.Zero;
        }

        public static RuntimePlatform platform { get; set; }
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}
