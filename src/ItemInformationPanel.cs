/*
 * Slides a panel in from either side and back out with DOTween. Awake records the scene position
 * as the shown spot, sets hiding spots 7 units to the right and left, and starts the panel hidden
 * on the right. Every tween is tagged with this component, so killing that id stops a running
 * slide before a new one starts. The sequences use independent update, so they still play when
 * time is scaled.
 */
using UnityEngine;
using DG.Tweening;

public class ItemInformationPanel : MonoBehaviour
{
    private Transform InformationInChild;

    private SpriteRenderer mSpriteRenderer;

    private Vector3 ShowPos;
    private Vector3 HidePosToRight;
    private Vector3 HidePosToLeft;

    public Vector3 InformationStartSize = new Vector3(0, 1, 1);

    public bool IsClosed { get; private set; }

    public void Show(bool fromRight = true, bool withoutOpening = false)
    {
        withoutOpening = true;

        DOTween.Kill(this);
        if (IsClosed)
        {
            withoutOpening = false;
        }
        // A hidden panel first jumps to the side it enters from.
        if (!mSpriteRenderer.enabled)
        {
            transform.position = fromRight ? HidePosToRight : HidePosToLeft;
        }
        Enable(true);
        Tween t1 = transform.DOMove(ShowPos, 0.5f);
        Sequence s = DOTween.Sequence().SetUpdate(true).Append(t1);
        if (!withoutOpening)
        {
            // IsClosed goes back to false only if the panel was closed when Show was called.
            s.OnComplete(() => { IsClosed = false; });
        }
        s.Play().SetId(this);
    }

    public void Hide(bool toLeft = true, bool withoutClosing = false)
    {
        withoutClosing = true;

        DOTween.Kill(this);
        Sequence s = DOTween.Sequence().SetUpdate(true);
        if (toLeft)
        {
            s.Append(transform.DOMove(HidePosToLeft, 0.5f));
        }
        else
        {
            s.Append(transform.DOMove(HidePosToRight, 0.5f));
        }

        // The sprite and child stay visible until the slide finishes.
        s.AppendCallback(delegate { Enable(false); });
        // withoutClosing was set true above, so the finished slide always marks the panel as
        // closed.
        if (withoutClosing)
        {
            s.OnComplete(() => { IsClosed = true; });
        }
        s.Play().SetId(this);
    }

    private void Enable(bool enable)
    {
        mSpriteRenderer.enabled = enable;
        InformationInChild.gameObject.SetActive(enable);
    }

    void Awake()
    {
        InformationInChild = transform.GetChild(0);
        mSpriteRenderer = GetComponent<SpriteRenderer>();
        ShowPos = transform.position;
        HidePosToRight = ShowPos;
        HidePosToLeft = ShowPos;

        HidePosToRight.x += 7;
        HidePosToLeft.x -= 7;
        transform.position = HidePosToRight;
        this.IsClosed = true;

        Enable(false);
    }
}
