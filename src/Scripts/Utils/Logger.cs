/*
 * Wraps Unity's Debug logging so that every message carries its category name, coloured through a
 * rich-text color tag. GetColorFromCategory maps each category to a hex colour and falls back to
 * white. Log, Warning and Error build the same tagged string, and Error can add the exception
 * message in red on a new line; LogApi simply forwards to Log.
 */
using System;
using UnityEngine;

public static class Logger
{
    public enum Category { General, Timer, SteamAPI, SteamWorkshop, AdMob , UnityPurchasing, FileReading, WorkshopItemPage, NationView, GameEvents, EventStopper, UnityAnalytics }

    /// <summary>
    /// An unlisted enum value falls through to white.
    /// </summary>
    public static string GetColorFromCategory(Category category) => category switch
    {
        Category.General => "#ffffff",
        Category.Timer => "#ffe1e3",
        Category.SteamAPI => "#c1f0fd",
        Category.SteamWorkshop => "#c4d8e0",
        Category.AdMob => "#e2dcff",
        Category.UnityPurchasing => "#ffdcfe",
        Category.FileReading => "#fff5dc",
        Category.WorkshopItemPage => "#e2ffec",
        Category.NationView => "#dcfbff",
        Category.GameEvents => "#fffedc",
        Category.EventStopper => "#fffedc",
        Category.UnityAnalytics => "#dcfffa",
        _ => "#ffffff",
    };

    public static void LogApi(object logObject, Category category)
    {
        // Gives the same output as Log.
        Log(logObject, category);
    }

    public static void Log(object logObject, Category category)
    {
        // Example: Log("Setup", Category.General) writes "<color=#ffffff>(General) : Setup
        // </color>".
        Debug.Log($"<color={GetColorFromCategory(category)}>({category}) : {logObject} </color>");
    }


    public static void Warning(object logObject, Category category)
    {
        Debug.LogWarning($"<color={GetColorFromCategory(category)}>({category}) : {logObject} </color>");
    }

    public static void Error(object logObject, Category category, Exception e = null)
    {
        // Only the exception's message is appended, not its stack trace; a null exception adds
        // nothing.
        Debug.LogError($"<color={GetColorFromCategory(category)}>({category}) : {logObject} </color>"
            + (e != null ? $"\n<color=red>{e.Message}</color>" : ""));
    }
}
