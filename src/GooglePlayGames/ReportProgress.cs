namespace GooglePlayGames
{
    // Internal for delegate
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);
}
