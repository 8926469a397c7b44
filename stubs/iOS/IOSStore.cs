// Stand-in for the iOS app binary's "__Internal" native code: points the game's DllImport("__Internal")
// at the store stand-in (IOSStore.c, built with the stubs) and carries its UnitySendMessage calls
// to the main loop.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

public static class IOSStore
{
    const string Library = "libiosstore.so";
    static IntPtr s_Handle;

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void SendMessage(IntPtr obj, IntPtr method, IntPtr message);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void RegisterFunction(SendMessage send);

    static readonly SendMessage s_Send = (obj, method, message) =>
    {
        string o = Marshal.PtrToStringUTF8(obj), m = Marshal.PtrToStringUTF8(method), text = Marshal.PtrToStringUTF8(message);
        Engine.Post(() =>
        {
            GameObject receiver = GameObject.Find(o);
            if (receiver != null)
            {
                receiver.SendMessage(m, text);
            }
        });
    };

    /// <summary>Resolves "__Internal" in the given assembly to the store stand-in.</summary>
    public static void Use(Assembly game)
    {
        NativeLibrary.SetDllImportResolver(game, (name, assembly, path) => name == "__Internal" ? Load() : IntPtr.Zero);
    }

    static IntPtr Load()
    {
        if (s_Handle == IntPtr.Zero)
        {
            s_Handle = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, Library));
            var register = Marshal.GetDelegateForFunctionPointer<RegisterFunction>(NativeLibrary.GetExport(s_Handle, "RegisterUnitySendMessage"));
            register(s_Send);
        }
        return s_Handle;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate IntPtr TakeCallsFunction();

    /// <summary>The native calls since the last time this was asked, each as Name(argument);</summary>
    public static string TakeCalls()
    {
        return Marshal.PtrToStringUTF8(Marshal.GetDelegateForFunctionPointer<TakeCallsFunction>(NativeLibrary.GetExport(Load(), "TakeCalls"))());
    }
}
