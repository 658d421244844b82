using DG.Tweening;
using UnityEngine;

/// <summary>
/// A menu decoration that slides up into its place and back down out of sight, on unscaled time so
/// it moves while the game is paused.
/// </summary>
public class MenuMover : MonoBehaviour
{
    public float HiddenY = -10f;

    private float shownY;

    protected virtual void Awake()
    {
        shownY = transform.position.y;
        Vector3 pos = transform.position;
        pos.y = HiddenY;
        transform.position = pos;
    }

    public void Show()
    {
        transform.DOKill();
        transform.DOMoveY(shownY, 1f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        transform.DOKill();
        transform.DOMoveY(HiddenY, 1f).SetUpdate(true).SetEase(Ease.OutSine);
    }
}
