using System;
using UnityEngine;

namespace DLCV2
{
    /// <summary>The battle view; while a battle shows, the camera stays put.</summary>
    public class BattleRenderer : MySingleton<BattleRenderer>
    {
        public bool inBattle;
    }

    /// <summary>Holds the player's turn while an effect plays, until a condition is met; then the camera moves again.</summary>
    public class ChangingTurns : MySingleton<ChangingTurns>
    {
        public bool locked;
        Func<bool> until;

        public void LockForEffect() => locked = true;

        public void BlockUntil(Func<bool> condition)
        {
            locked = true;
            until = condition;
        }

        public void Update()
        {
            if (!locked || until == null || !until()) return;
            locked = false;
            until = null;
            Inputs.instance.allowCameraMovement = true;
        }
    }
}

namespace DLCV2.Effects
{
    /// <summary>Zooms the camera for an effect.</summary>
    public static class CooldownZoom
    {
        /// <summary>Sets the camera's zoom to <paramref name="zoom"/>.x; the priority and animation length tell how it gets there.</summary>
        public static void ForceSet(Vector2 zoom, int priority, float animDuration)
        {
            UnityEngine.Object.FindObjectOfType<CameraFollowZoom>()?.SetZoom(zoom.x);
        }
    }
}

/// <summary>Follows the other players' cameras in a match.</summary>
public class MultiplayerTracker : MySingleton<MultiplayerTracker>
{
    public float lastZoom;

    public void SelfZoomed(float zoom) => lastZoom = zoom;
}
