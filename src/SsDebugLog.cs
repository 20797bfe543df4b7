/*
 * Logging entry points whose bodies are all empty, so every call does nothing.
 */
using UnityEngine;

public static class SsDebugLog
{
	public static void Close() {}
	public static void Printf(string format, object[] objs) {}
	public static void Print(string str) {}
	public static void PrintLn(string str) {}
};
