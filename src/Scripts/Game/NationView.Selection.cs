/// <summary>The nation panel: when it waits, and opening it on the selected nation.</summary>
public partial class NationView
{
    /// <summary>While true (the actions view is changing the nation) the panel does not follow its changes.</summary>
    public bool dontListenToNationChanges;

    Nation shown;

    /// <summary>Opens the panel on the selected nation, or closes it.</summary>
    public void OpenView(bool open)
    {
        Nation selected = MapManager.Instance.nationToDev;
        panelObject.SetActive(open && selected != null);
        // Cleared first, so a closed panel holds no nation.
        shown = null;
        // Read after SetActive, so this is true exactly when the panel was just opened on a
        // nation.
        if (panelObject.activeSelf)
        {
            shown = selected;
            OnSelectedNationChanged(selected);
        }
    }

    /// <summary>
    /// The panel waits while it ignores changes or nothing is selected (it closes then); a nation selected since the
    /// last frame is shown first, and that is the frame's work.
    /// </summary>
    public bool ShouldWait()
    {
        if (dontListenToNationChanges)
            return true;
        Nation selected = MapManager.Instance.nationToDev;
        // The selection is unchanged: wait only when nothing is selected. A shown nation lets the
        // frame's work go on.
        if (selected == shown)
            return selected == null;
        // A new selection is opened or closed here, and that uses up the frame.
        OpenView(selected != null);
        return true;
    }
}
