/*
 * Delegate type for reporting progress on an id, with success returned through a bool callback.
 */
using System;
using GooglePlayGames.Native;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.Native.Cwrapper;
using Debug = MDebug.Debug;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
