/*
 * Declares static external entry points from the native "jni" library: destroy the VM, attach or
 * detach the current thread (optionally as daemon), and query the environment by version, each
 * returning an int.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class JavaVM {
	[DllImport ("jni", EntryPoint="DestroyJavaVM")] public static extern int
	DestroyJavaVM ();

	[DllImport ("jni", EntryPoint="AttachCurrentThread")] public static extern int
	AttachCurrentThread ();

	[DllImport ("jni", EntryPoint="DetachCurrentThread")] public static extern int 
	DetachCurrentThread ();


	[DllImport ("jni", EntryPoint="GetEnv")]
	public static extern int GetEnv (int version);
	[DllImport ("jni", EntryPoint="AttachCurrentThreadAsDaemon")]
	public static extern int AttachCurrentThreadAsDaemon ();
}
