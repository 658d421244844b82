/*
 * Fades the attached Image to transparent black over one second after a one-second delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Hider : MonoBehaviour
{
    private void Start()
    {
        Color color = Color.black;
        color.a = 0f;
        GetComponent<Image>().DOColor(color, 1f).SetDelay(1f);
    }
}
