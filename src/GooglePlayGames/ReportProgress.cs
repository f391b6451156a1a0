/*
 * Delegate taking an id, a progress value and a bool result callback.
 */
namespace GooglePlayGames {
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
