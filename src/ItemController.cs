/*
 * Runs one drone page of the space dock. It slides the drone model in and out with DOTween, opens
 * the page's info panel, and sets the buy, select, upgrade and black-hole buttons to match the
 * skin's state. Start fills in the skin data and parks the drone off screen; the dock manager
 * calls Show and Hide when paging. The click handlers spend coins through the score manager and
 * open the in-app screen when Buy fails. Each handler calls UpdateField at its end to refresh the
 * buttons.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ItemController : MonoBehaviour
{
    /// <summary>
    /// ID скина
    /// </summary>
    public int SkinNum;

    [SerializeField] private GameObject BlackHoleButton;


    [SerializeField] private Text TextDescription;
    [SerializeField] private Text TextEvery;
    [SerializeField] public Text TextName;
    [SerializeField] private GameObject ButtonBuyCost;
    [SerializeField] private GameObject ButtonChoose;
    [SerializeField] private GameObject ButtonUpgrade;
    [SerializeField] private GameObject BlackHole;

    [SerializeField] private Text TextUpgrade;
    [SerializeField] private Text TextBuyCost;
    [SerializeField] private Text TextChoose;
    private BallObject skin;
    public SpriteRenderer ApplyArrow;
    /// <summary>
    /// True while the drone is parked off screen; Show then places it on the entering side before
    /// sliding it in.
    /// </summary>
    private bool isHidden = true;
    private ItemInformationPanel infoPanel;
    public GameObject LeftArrow;
    public GameObject RightArrow;
    /// <summary>
    /// ShowPos is the drone's scene position read in Start. HidePos keeps its y and z, and only x
    /// changes.
    /// </summary>
    private Vector3 ShowPos;
    private Vector3 HidePos;
    public float Speed = 2f;
    public Transform Drone;

    /// <summary>
    /// Original colour of TextEvery, restored after the red flash in OnBuyClick.
    /// </summary>
    private Color color;
    private string NameButtonBuy = "ButtonBuy";
    private string NameButtonFullUpgrade = "ButtonFullUpgrade";
    private string NameButtonSelect = "ButtonSelect";
    private string NameButtonUpgrade = "ButtonUpgrade";

    /// <summary>
    /// Включение элемента дока
    /// </summary>
    /// <param name="fromRight">С какой стороны появляется</param>
    /// <param name="withoutOpening"></param>
    public void Show(bool fromRight = true, bool withoutOpening = false)
    {
        // Killing tweens with this id stops a half-done Hide, whose completion would otherwise
        // deactivate the drone that is being shown.
        DOTween.Kill(this);
        Drone.gameObject.SetActive(true);
        infoPanel.Show(fromRight, withoutOpening);
        BlackHole.SetActive(true);
        LeftArrow.SetActive(true);
        RightArrow.SetActive(true);

        if (isHidden)
        {
            Vector3 pos = Drone.position;
            // Example: shown from the right, a hidden drone starts at x 7 and slides to ShowPos
            // over 0.5 s.
            pos.x = fromRight ? 7 : -7;
            Drone.position = pos;

            isHidden = false;
        }

        //Вызов анимации показа элемента дока
        Drone.DOMove(ShowPos, 0.5f).SetUpdate(true).SetId(this);
        UpdateField();
    }

    /// <summary>
    /// Выключение элемента дока
    /// </summary>
    /// <param name="toLeft">Где его скрывать</param>
    /// <param name="withoutClosing"></param>
    public void Hide(bool toLeft, bool withoutClosing = false)
    {
        DOTween.Kill(this);

        infoPanel.Hide(toLeft, withoutClosing);
        // Leaving to the left parks the drone at x -7; leaving to the right parks it at x 7.
        HidePos.x = toLeft ? -7 : 7;
        //Проигрывание анимации скрытия.
        float delay = 0.3f;
        // The calls in SpaceDockManager pass true, so in those paths the slide starts at once.
        if (withoutClosing) delay = 0;
        // The arrows and the black hole stay active until the slide ends, then switch off together
        // with the drone.
        Drone.DOMove(HidePos, 0.5f).SetUpdate(true).SetDelay(delay).SetId(this).OnComplete
        (() =>
        {
            Drone.gameObject.SetActive(false);
            isHidden = true;
            BlackHole.SetActive(false);
            LeftArrow.SetActive(false);
            RightArrow.SetActive(false);
        });
    }

    public bool GetClosedState()
    {
        return infoPanel.IsClosed;
    }
    //Найти переменные и повесить слушатели
    private void Start()
    {
        // The child at index 1 is the drone anchor. HidePos is ShowPos shifted 10 to the right,
        // where the drone waits inactive until its first Show.
        Drone = transform.GetChild(1);
        ShowPos = Drone.position;
        HidePos = ShowPos;
        HidePos.x += 10;
        Drone.position = HidePos;
        // The skin's dock model is created under the anchor, so it moves and rotates with it.
        skin = SkinContainer.Instance.GetDrone(SkinNum);
        infoPanel = GetComponentInChildren<ItemInformationPanel>();
        Instantiate(skin.DockView, Drone);
        Drone.gameObject.SetActive(false);
        TextName.text = skin.Name;
        TextDescription.text = skin.Description;
        UpdateField();
        color = TextEvery.color;
    }

    /// <summary>
    /// Обновить состояние кнопок в соответствии с информацией о элементе
    /// </summary>
    private void UpdateField()
    {
        // Every button starts hidden, and only the ones that fit the skin's state are turned back
        // on.
        BlackHoleButton.SetActive(false);
        BlackHoleButton.GetComponentInChildren<Text>(true).text = skin.BonusCost.ToString();
        ButtonBuyCost.SetActive(false);
        ButtonChoose.SetActive(false);
        ButtonUpgrade.SetActive(false);

        if (!skin.IsBought)
        {
            ButtonBuyCost.SetActive(true);
            TextBuyCost.text = skin.Cost.ToString();
            float dropped = skin.DroppedAmount;
            // The count is capped at the needed amount; for example, 7 parts dropped of 5 needed
            // shows 5 of 5.
            if (dropped > skin.NeedToDrop) dropped = skin.NeedToDrop;
            string str = "You have %s%s%s of %s parts \nof this drone";
            string a = "<color=#FFFFFFFF>";
            string b = "</color>";
            TextEvery.text = str.Translate(a, dropped.ToString(), b, skin.NeedToDrop.ToString());
        }
        else
        {
            ButtonChoose.SetActive(true);

            if (!skin.IsBonused)
            {
                BlackHoleButton.SetActive(true);
            }

            if (skin.CanUpgrade)
            {
                ButtonUpgrade.SetActive(true);
                TextUpgrade.text = skin.UpgradeCost.ToString();
            }
            else
            {
                ButtonChoose.transform.localPosition = new Vector3(0,
                    ButtonChoose.transform.localPosition.y, ButtonChoose.transform.localPosition.z);
            }

            string str = "Every %s%s%s drones";
            string a = "<color=#FFFFFFFF>";
            string b = "</color>";
            TextEvery.text = str.Translate(a, skin.Every.ToString(), b);

            // The selection is read from PlayerPrefs through SkinContainer, so the label and the
            // green arrow follow the last SetDrone.
            if (SkinNum == SkinContainer.Instance.GetCurrentDroneNum())
            {
                TextChoose.text = "Selected".Translate();
                ApplyArrow.color = Color.green;
            }
            else
            {
                TextChoose.text = "Select".Translate();
                ApplyArrow.color = Color.white;
            }
        }

        // The first and last pages hide the arrow that would page past the end of the dock.
        if (SkinNum == 0)
        {
            LeftArrow.SetActive(false);
        }

        if (SkinNum == SpaceDockManager.Instance.GetItemsCount() - 1)
        {
            RightArrow.SetActive(false);
        }
    }

    public void OnUpgradeClick()
    {
        if (skin.CanUpgrade)
        {
            // When Buy returns false, the in-app screen opens and the skin stays as it was.
            if (SuperManager.Instance.ScoreManager.Buy(skin.UpgradeCost))
            {
                AudioManager.Instance.Play(NameButtonUpgrade);
                Analytics.CustomEvent("BoughtUpgrade", new Dictionary<string, object>
                {
                    {
                        "Drone", skin.Name
                    }
                });
                skin.Upgrade();
            }
            else
            {
                //Сообщение про недостаточное количество монет
                SuperManager.Instance.GUIManager.OpenInApp();
            }
        }

        UpdateField();
        // The coin display is refreshed whether or not a purchase happened.
        SuperManager.Instance.GUIManager.CoinsUpdate();
    }

    public void OnBlackHoleClick()
    {
        if (!skin.IsBonused)
        {
            if (SuperManager.Instance.ScoreManager.Buy(skin.BonusCost))
            {
                AudioManager.Instance.Play(NameButtonFullUpgrade);
                skin.IsBonused = true;
                Analytics.CustomEvent("BoughtAntiBlackHole", new Dictionary<string, object>
                {
                    {
                        "Drone", skin.Name
                    }
                });
            }
            else
            {
                //Сообщение про недостаточное количество монет
                SuperManager.Instance.GUIManager.OpenInApp();
            }
        }

        UpdateField();
        SuperManager.Instance.GUIManager.CoinsUpdate();
    }

    public void OnSelectClick()
    {
        AudioManager.Instance.Play(NameButtonSelect);
        SkinContainer.Instance.SetDrone(SkinNum);
        UpdateField();
    }

    public void OnBuyClick()
    {
        // Buying needs an unbought skin with enough parts dropped, for example 5 of 5; otherwise
        // the parts text flashes red instead.
        if (!skin.IsBought && skin.NeedToDrop <= skin.DroppedAmount)
        {
            if (SuperManager.Instance.ScoreManager.Buy(skin.Cost))
            {
                AudioManager.Instance.Play(NameButtonBuy);
                skin.IsBought = true;
                AchievementManager.UnlockAchievment(AchievmentType.Luxury);
                SuperManager.Instance.GUIManager.CoinsUpdate();
            }
            else
            {
                //Сообщение про недостаточное количество монет
                SuperManager.Instance.GUIManager.OpenInApp();
            }
        }
        else
        {
            // The red tween runs four loops and restores the saved colour when it completes.
            TextEvery.DOColor(Color.red, 0.3f).SetUpdate(true).SetEase(Ease.InOutExpo).OnComplete(() =>
            {
                TextEvery.color = color;
            }).SetLoops(4);
        }

        UpdateField();
    }
}
