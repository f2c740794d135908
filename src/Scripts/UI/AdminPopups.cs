using System;
using UnityEngine;

/// <summary>The colour window of the admin actions: the colour picker, whose picks become the colour the nation will take.</summary>
public class ColoringWindow
{
    public static readonly ColoringWindow current = new ColoringWindow();

    public void SetColoringWindow(Nation nation)
    {
        ColorPicker picker = NationActionsView.instance.colorPicker;
        picker.currentNation = nation ?? TempManager.instance.clickedNation;
        picker.onColorChanged = color => TempManager.instance.savedColor = color;
    }
}

/// <summary>The popup that asks the player's nation to pay for an admin deed, shown in the message dialog (ModalWindowPanel).</summary>
public class donatingPopup
{
    public static readonly donatingPopup current = new donatingPopup();

    /// <summary>The nation the deed is done to.</summary>
    public Nation donatingNation;
    public GameObject gameObject => ModalWindowPanel.current.gameObject;

    public void AssignDonatingNation(Nation nation) => donatingNation = nation;

    /// <summary>Asks <paramref name="megaCities"/> times <paramref name="goldEach"/> gold for the deed; on yes the player's nation pays (when it can) and it is done.</summary>
    public void AssignCostToEachMegaCity(int megaCities, int goldEach, Action onPaid)
    {
        int cost = megaCities * goldEach;
        ModalWindowPanel.current.Show(donatingNation?.name, null, cost + " " + Loc.t("admin info_gold"), "admin_general_yes", "admin_general_no", null, () =>
        {
            Nation payer = Player.current;
            if (payer != null && payer.gold < cost)
            {
                ModalAlertPanel.current.Show(Loc.t("admin info_gold"), cost.ToString(), true);
                return;
            }
            if (payer != null) payer.gold -= cost;
            onPaid();
        });
    }

    public void TryingTocloseWindow() => ModalWindowPanel.current.Close();
}
