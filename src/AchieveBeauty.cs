/*
 * Plays the celebration shown when an achievement is earned. Show rises to height y, then grows to
 * full size while the shine fades in and starts a 9 s half-turn. It holds for one second, then
 * returns, shrinks and fades out together, and finally deactivates the object, about 4 s in all.
 */
using UnityEngine;
using DG.Tweening;

public class AchieveBeauty : MonoBehaviour
{
    SpriteRenderer Glow;
    SpriteRenderer Shine;
    string Name = "AchieveGot";

    public float y = -4f;

    void Awake()
    {
        Shine = transform.GetChild(1).GetComponent<SpriteRenderer>();

        transform.localScale = Vector3.one * 0.5f;

        var color = Color.white;
        color.a = 0f;
        Shine.color = color;
    }

    public void Show()
    {
        AudioManager.Instance.Play(Name);

        // Stops an earlier run of this sequence where it is, without completing it, so repeated
        // calls start from the current pose.
        DOTween.Kill(this, false);

        var seq = DOTween.Sequence().SetUpdate(true);

        seq.Append(transform.DOLocalMoveY(y, 1.0f));
        seq.Insert(1.0f, transform.DOScale(Vector3.one, 1.0f));

        var color = Color.white;
        seq.Insert(1.0f, DOTween.To(() => Shine.color, x => Shine.color = x, color, 1.0f)
            .OnStart(() =>
        {
            // This rotation is a separate tween outside the sequence, so it can outlast it.
            Shine.transform.DOLocalRotate(new Vector3(0f, 0f, Shine.transform.localEulerAngles.z - 180f), 9f, RotateMode.Fast).SetUpdate(true);
        }));

        seq.AppendInterval(1.0f);

        seq.Append(transform.DOLocalMoveY(0f, 1.0f));
        seq.Join(transform.DOScale(Vector3.one * 0.5f, 1.0f));

        color.a = 0f;

        seq.Join(DOTween.To(() => Shine.color, x => Shine.color = x, color, 1.0f));

        seq.SetId(this);

        seq.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
