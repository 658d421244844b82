/*
 * Shows and hides a bottom barrier whose sprite fades in and out with DOTween and whose collider
 * is on only while it is shown. SetBonused turns it on and stamps the start time. Update turns it
 * off once DownBorderLiveTime seconds have passed, and the enemy-trigger-end event turns it off at
 * once.
 */
using DG.Tweening;
using UnityEngine;

public class DownBorder : MonoBehaviour
{

    [Range(0, 10)] public float DownBorderLiveTime = 10;
    public SpriteRenderer mRenderer;
    private Collider2D mCollider;
    private bool isActivate;
    private float time;
    private string OnSound = "BonusDownBorderOn";
    private string OffSound = "BonusDownBorderOff";

    private void Awake()
    {
        mCollider = GetComponent<Collider2D>();
        EventManager.OnEnemyTriggerEnd += Off;
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        EventManager.OnEnemyTriggerEnd -= Off;
    }

    private void Off()
    {
        Switch(false);
    }

    public void SetBonused()
    {
        time = Time.time;
        isActivate = true;
        Switch(true);
    }

    private void Update()
    {
        // Example: switched on at 20 s with the default 10, the border turns off on the first
        // frame after 30 s.
        if (Time.time > time + DownBorderLiveTime && isActivate)
        {
            isActivate = false;
            Switch(false);
        }
    }

    public void Switch(bool isOn)
    {
        Color color = mRenderer.color;
        if (isOn)
        {
            color.a = 1;
            // Sounds play only on a real change: switching on needs a fully transparent sprite,
            // and switching off needs any visible alpha.
            if (mRenderer.color.a == 0)
                AudioManager.PlayAudio(OnSound);
        }
        else
        {
            if (mRenderer.color.a > 0)
                AudioManager.PlayAudio(OffSound);
            color.a = 0;
        }

        if (isOn)
        {
            DOTween.ToAlpha(() => mRenderer.color, x => mRenderer.color = x, color.a, 1).SetEase(Ease.InOutBounce)
                .OnStart(() => mRenderer.enabled = isOn);
        }
        else
        {
            DOTween.ToAlpha(() => mRenderer.color, x => mRenderer.color = x, color.a, 1).SetEase(Ease.InOutBounce)
                .OnComplete(() => mRenderer.enabled = !isOn);
        }
        isActivate = isOn;
        mCollider.enabled = isOn;
    }
}
