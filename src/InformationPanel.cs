/*
 * Slides a sprite panel onto its authored position and opens it by growing the sprite size and
 * scaling its first child; Hide reverses this. Awake records the authored size and position as the
 * open state, sets hide positions 7 units to either side, and parks the panel hidden and closed on
 * the right. Each sequence uses this component as its DOTween id, so Show and Hide kill any
 * running one first, and all run on unscaled time. IsClosed records whether an opening or a
 * closing step finished last.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class InformationPanel : MonoBehaviour {

    [SerializeField]
    private Vector2 ClosedSize;
    public Vector3 InformationStartSize = new Vector3(0,1f,1f);

    private Transform           InformationInChild;
    private SpriteRenderer   mSpriteRenderer;

    private Vector2 OpenedSize;
    private Vector3 ShowPos;
    private Vector3 HidePosToRight;
    private Vector3 HidePosToLeft;
    public Transform AdditionalItem;

    public bool startOpened;
    public bool IsHided = true;
    public bool IsClosed { get; private set; }

    public void Show(bool fromRight = true, bool withoutOpening = false)
    {
        DOTween.Kill(this);

        // A closed panel that was not authored open always plays the opening, whatever the caller
        // asked.
        if (IsClosed && !startOpened)
        {
            withoutOpening = false;
        }

        // Only a hidden panel jumps to its off-screen start side; a visible one slides from where
        // it is.
        if (!mSpriteRenderer.enabled)
        {
            transform.position = fromRight ? HidePosToRight : HidePosToLeft;
        }

        Enable(true);
        var moveTween = transform.DOMove(ShowPos, 0.5f);

        var childScaleUp = InformationInChild.DOScale(Vector3.one, 0.5f);

		var s = DOTween.Sequence();
		s.SetUpdate(true);
        s.Append(moveTween);
        if (AdditionalItem != null)
        {
          s.Insert(0f,AdditionalItem.DOMoveX(ShowPos.x, 0.5f));  
        }

        if (!withoutOpening)
        {
            // The opening starts at 0.5 s, after the slide, so a full show takes 1 s;
            // AdditionalItem slides from time 0 alongside the panel.
            s.Insert(0.5f, DOTween.To(() => mSpriteRenderer.size, x => mSpriteRenderer.size = x
                                                    , OpenedSize, 0.5f));
            s.Insert(0.5f, childScaleUp);
        }

        // IsClosed becomes false once the open played here ends; a skipped opening leaves it
        // unchanged.
        if (!withoutOpening)
        {
            s.OnComplete(() =>
            {
                IsClosed = false;
            });
        }

        s.Play();
        s.SetId(this);
    }

    public void Hide(bool toLeft = true, bool withoutClosing = false)
    {
        DOTween.Kill(this);
		var s = DOTween.Sequence();
		s.SetUpdate(true);
        // Closing fills the first 0.3 s and the slide is appended after it, while AdditionalItem
        // always starts at 0.3 s; when closing is skipped, it starts 0.3 s after the panel.
        if (!withoutClosing)
        {
            var toTween = DOTween.To(() => mSpriteRenderer.size, x => mSpriteRenderer.size = x,
                                           ClosedSize, 0.3f);
            s.Append(toTween);

            var childScaleDown = InformationInChild.DOScale(InformationStartSize, 0.3f);
            s.Insert(0f, childScaleDown);
        }

        if(toLeft){
            s.Append(transform.DOMove(HidePosToLeft, 0.5f));
            if (AdditionalItem != null)
            {
                s.Insert(0.3f, AdditionalItem.DOMoveX(HidePosToLeft.x, 0.5f));
            }
        }
        else{
            s.Append(transform.DOMove(HidePosToRight, 0.5f));
            if (AdditionalItem != null)
            {
                s.Insert(0.3f, AdditionalItem.DOMoveX(HidePosToRight.x, 0.5f));
            }
        }

        // Rendering switches off only at the very end of the sequence, after every slide.
        s.AppendCallback(() =>
        {
            Enable(false);
        });
        
        if (!withoutClosing)
        {
            s.OnComplete(() =>
            {
                // Marks closed only when the closing step was played.
                IsClosed = true;
            });
        }

        s.Play();
        s.SetId(this);
    }

    #region Private_Methods

    void Enable(bool enable)
    {
        IsHided = !enable;
        mSpriteRenderer.enabled = enable;
        InformationInChild.gameObject.SetActive(enable);
        if (AdditionalItem != null)
        {
            AdditionalItem.gameObject.SetActive(enable);
        }
    }

    #endregion

    private void Awake()
    {
        InformationInChild = transform.GetChild(0);
        mSpriteRenderer = GetComponent<SpriteRenderer>();

        // The authored sprite size is the open size; unless startOpened, the panel starts shrunk
        // to ClosedSize with its child at InformationStartSize.
        OpenedSize = mSpriteRenderer.size;
        if (!startOpened)
        {
            mSpriteRenderer.size = ClosedSize;
            InformationInChild.localScale = InformationStartSize;
        }
            
        ShowPos = transform.position;
        HidePosToRight = ShowPos;
        HidePosToLeft = ShowPos;
        HidePosToRight.x += 7f;
        HidePosToLeft.x -= 7f;
        transform.position = HidePosToRight;

        IsClosed = true;

        Enable(false);
    }

}
