public partial class OpinionManager
{
    /// <summary>A restarted game starts with no opinions.</summary>
    public void OnPauseManagerRestart()
    {
        // Emptied in place, so anything holding this same collection sees it empty too.
        opinions.Clear();
    }
}
