using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartAndUiTests
{
    [Fact]
    public void A1_TheStartRunsTheFirstSceneAndItsObjectsWakeStartAndUpdate()
    {
        // Starts from fresh data, so the scene's objects find nothing saved by earlier tests.
        Play.FreshData();
        Assert.Equal(0, Program.Main(new[] { "MainMenu", "3" }));
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        var scroll = Play.Find<ScrollViewAutoSizer>();
        Assert.Same(scroll.transform, scroll.self);                      // Start ran
        Assert.Equal(250, scroll.self.sizeDelta.y);                     // Update ran
        Assert.Same(DiscordRichPresence.instance, Play.Find<DiscordRichPresence>()); // Awake ran
    }

    [Fact]
    public void A2_LoggerPrintsColouredLinesByCategory()
    {
        var lines = new List<(string, LogType)>();
        Action<string, LogType> grab = (line, type) => lines.Add((line, type));
        // The handler comes off in finally, so a failing log call cannot leave it attached for
        // later tests.
        Debug.logged += grab;
        try
        {
            Logger.Log("saved", Logger.Category.FileReading);
            Logger.Error("upload failed", Logger.Category.SteamWorkshop, new InvalidOperationException("no network"));
        }
        finally { Debug.logged -= grab; }
        // The category name leads the line, and a space follows the message inside the category's
        // colour tag.
        Assert.Equal(("<color=#fff5dc>(FileReading) : saved </color>", LogType.Log), lines[0]);
        Assert.Equal(LogType.Error, lines[1].Item2);
        Assert.StartsWith("<color=#c4d8e0>(SteamWorkshop) : upload failed </color>", lines[1].Item1);
        // The exception's message is appended in red after the coloured line.
        Assert.EndsWith("<color=red>no network</color>", lines[1].Item1);
    }

    [Fact]
    public void A3_LayoutHelpersSizeTheirTargets()
    {
        Play.Start();
        Play.Frames(1);
        var canvasSize = Play.Find<CanvasSize>();
        Assert.Equal(1.25f, canvasSize.canvasScaler.scaleFactor);       // 1920 / 1280 clamped to the limit
        // 960 / 1280 = 0.75, below the limit, so it is kept.
        canvasSize.UpdateScale(960);
        Assert.Equal(0.75f, canvasSize.canvasScaler.scaleFactor);
        canvasSize.scaleLimit = false;
        // With the limit off, 2560 / 1280 = 2 passes through unclamped.
        canvasSize.UpdateScale(2560);
        Assert.Equal(2f, canvasSize.canvasScaler.scaleFactor);

        Assert.Equal(0f, canvasSize.GetComponent<CanvasScaler>().matchWidthOrHeight); // landscape: match width
        Assert.Equal(new Vector2(400, 300), ((RectTransform)Play.Find<CanvasPanelAutoCenter>().transform).sizeDelta);
        Assert.Equal(40f, Play.Find<LayoutElementPlatform>().GetComponent<LayoutElement>().minHeight);

        var scroll = Play.Find<ScrollViewAutoSizer>();
        // Content 900 tall gives a view of only 400, so 400 is the cap.
        scroll.content.sizeDelta = new Vector2(300, 900);
        Play.Frames(1);
        Assert.Equal(400f, scroll.self.sizeDelta.y);
        // Content 10 tall gives 100, so 100 is the floor.
        scroll.content.sizeDelta = new Vector2(300, 10);
        Play.Frames(1);
        Assert.Equal(100f, scroll.self.sizeDelta.y);
    }

    [Fact]
    public void A4_FpsCounterShowsFramesPerSecondAndTheLimitComesFromTheSavedTarget()
    {
        Play.Start();
        Play.Frames(1);
        Assert.Equal(60, Application.targetFrameRate);                    // nothing saved yet, and it holds past the first frame
        PlayerPrefs.SetInt(FPSPanel.TARGET_FPS_KEY, 30);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Play.Frames(1);                                                   // it loads at the frame's end
        Assert.Equal(30, Application.targetFrameRate);
        var counter = Play.Find<FPSCounter>();
        // A frame here is a sixtieth of a second, so the counter reads 60 even though the target
        // is 30.
        Play.Frames(70);
        Assert.Equal("FPS: 60", counter.fpsText.text);
    }

    [Fact]
    public void A5_SplashDestroysItselfAndLoadingBallSpinsUntilKilled()
    {
        Play.Start();
        var splash = Play.Find<SimpleSuicide>().gameObject;
        var ball = Play.Find<LoadingBall>();
        Play.Frames(30);
        Assert.True(splash);
        Assert.Equal(180f, ball.graphic.eulerAngles.z, 2);               // half a turn a half second, clockwise
        // 30 + 91 = 121 frames, just past the 120 frames of two seconds.
        Play.Frames(91);
        Assert.False(splash);                                             // gone after its 2 s
        ball.Kill();
        Assert.False(ball.gameObject.activeSelf);
    }

    [Fact]
    public void A6_MapSizePreviewFitsTheMaskWidth()
    {
        Play.Start();
        var preview = Play.Find<ImageScalerEditor>();
        // A map 600 wide at scale 2 fits a mask 300 wide, so 450 tall becomes 225.
        preview.UpdateMap(600, 450);
        Assert.Equal(2f, preview.MapScale);
        Assert.Equal((300, 225), (preview.InputWidth, preview.InputHeight));
    }
}
