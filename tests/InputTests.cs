/*
 * Drives the game's input actions on a generated two-nation world and checks what reaches the
 * camera and the map: pans, wheel zoom, pointer drags, a tap that selects a nation and a focus
 * that brings the camera to the player's capital. A second test checks the mobile joysticks
 * against their setting. Each step reads Inputs.instance after a few frames, so the assertions
 * depend on the input being pressed or released before those frames run.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class InputTests
{
    [Fact]
    public void F8_PanZoomFocusAndATapReachTheMapAndTheCameraFollows()
    {
        // The two nations have separate roles: the second one's capital is the tap target and the
        // first is made the player nation for the focus.
        Nation[] nations = Worlds.Generate(2);
        InputControls.LandActions land = Inputs.instance.inputs.Land;
        Camera camera = Camera.main;
        Vector3 start = camera.transform.position;

        land.Move.Press(new Vector2(1, 0));                        // pan right
        Play.Frames(5);
        land.Move.Release();
        Assert.True(camera.transform.position.x > start.x);
        // The follow position is read right after the release and again five frames later, so any
        // movement that kept going after the release would fail the comparison.
        Vector3 released = Inputs.instance.cameraFollowPosition;
        Play.Frames(5);
        Assert.Equal(released, Inputs.instance.cameraFollowPosition);   // a released move stops

        float zoom = Inputs.instance.zoom;
        land.Move.Press(new Vector2(0, 1));                        // a move up pans and does not zoom
        Play.Frames(1);
        land.Move.Release();
        Assert.Equal(zoom, Inputs.instance.zoom);
        UnityEngine.Input.SetAxis("Mouse ScrollWheel", 1);         // the mouse wheel zooms
        Play.Frames(1);
        UnityEngine.Input.SetAxis("Mouse ScrollWheel", 0);
        Play.Frames(1);
        Assert.True(Inputs.instance.zoom > zoom);
        // The size either matches the zoom or stops at 6.4024 when the zoom is smaller, to three
        // decimal places.
        Assert.Equal(Mathf.Max(Inputs.instance.zoom, 6.4024f), camera.orthographicSize, 3); // the game camera zooms in no closer

        // The pointer is placed before the drag starts, so the drag begins at world (10, 5) and
        // the later move to (10, 4) is what shifts the camera.
        land.Mouse.Press((Vector2)camera.WorldToScreenPoint(new Vector3(10, 5, 0)));
        land.Drag.Press();                                         // a drag moves the camera with the pointer, within the map
        Play.Frames(1);
        land.Mouse.Press((Vector2)camera.WorldToScreenPoint(new Vector3(10, 4, 0)));
        Play.Frames(1);
        // The drag's target is the origin minus the camera difference, and the camera's follow
        // position takes its y.
        Vector3 dragged = Inputs.instance.dragOrigin - Inputs.instance.cameraDifference;
        land.Drag.Release();
        Assert.InRange(dragged.y, 0f, 9f);
        Assert.Equal(dragged.y, Inputs.instance.cameraFollowPosition.y, 3);

        LandTile target = nations[1].capital;
        // The pointer is put over the capital one frame before the tap, so the tap reads that
        // tile.
        land.Mouse.Press((Vector2)camera.WorldToScreenPoint(new Vector3(target.x, target.y, 0)));
        Play.Frames(1);
        land.Tap.Trigger();                                         // a tap on the map selects the tile's nation
        Assert.Same(nations[1], GameLogic.instance.selectedNation);

        // The focus acts on the player nation, so that is set first. The 300 frames give the
        // camera time to settle within 0.5 units of the capital.
        GameManager.instance.playerNation = nations[0];
        land.FocusNation.Trigger();
        Play.Frames(300);
        // The camera's own z is kept, so the distance measures only x and y.
        Vector3 capital = new Vector3(nations[0].capital.x, nations[0].capital.y, camera.transform.position.z);
        Assert.True((camera.transform.position - capital).magnitude < 0.5f);
        land.Move.Press(new Vector2(1, 0));                        // once the focus is over the camera pans again
        Play.Frames(5);
        land.Move.Release();
        Assert.True(Inputs.instance.cameraFollowPosition.x > capital.x);
    }

    [Fact]
    public void F8_MobileJoysticksFollowTheirSetting()
    {
        Play.Start("SampleScene");
        var joysticks = Play.Find<MobileJoysticks>();
        // Passing true hides the joysticks and leaves the setting true, and passing false shows
        // them again.
        joysticks.UpdateVisibility(true);
        Assert.False(joysticks.gameObject.activeSelf);
        Assert.True(Settings.hideMobileJoysticks);
        joysticks.UpdateVisibility(false);
        Assert.True(joysticks.gameObject.activeSelf);
    }
}
