/*
 * Spinner that rotates its graphic a full turn each second, with no end and ignoring time scale,
 * and keeps itself 390 units left of the screen width and 123 down. Example: a screen 1920 wide
 * places it at x 1530. The position is recomputed every frame.
 */
using DG.Tweening;
using UnityEngine;

public class LoadingBall : MonoBehaviour
{
    public RectTransform graphic;
    public RectTransform graphicParent;

    public void Awake()
    {
        graphic.DORotate(new Vector3(0, 0, -360), 1 , RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetUpdate(UpdateType.Normal, true);
        var killPosition = new Vector2(390f, -123f);
        Vector2 offset = new Vector2(Screen.width - killPosition.x, killPosition.y);
        transform.localPosition = new Vector2(offset.x, offset.y);
    }

    public void Update()
    {
        var killPosition = new Vector2(390f, -123f);
        Vector2 offset = new Vector2(Screen.width - killPosition.x, killPosition.y);
        transform.localPosition = new Vector2(offset.x, offset.y);
    }

    public void Kill()
    {
        gameObject.SetActive(false);
    }
}
