/*
 * Pages through the dock's item controllers, showing the selected drone first and sliding to the
 * next or previous page on a horizontal swipe. currentNum is the index of the visible page. Open
 * and OpenWithTutor read it from the saved selection, MoveNext and MovePrev clamp it to the item
 * range, and Close hides that page. While the dock is open, Update spins the visible drone each
 * frame and reads swipes only in the dock menu state.
 */
using UnityEngine;

public class SpaceDockManager : MonoBehaviour
{
    public static SpaceDockManager Instance;
    /// <summary>
    /// Found among the children in hierarchy order. This order must match the skin indices, because
    /// the saved skin number read into currentNum indexes this array.
    /// </summary>
    private ItemController[] items;
    private int currentNum;
    private bool isActive;
    public InformationPanel Tutor;
    /// <summary>
    /// Mouse-down position of a swipe; null when no press is being tracked.
    /// </summary>
    private Vector2? lastPos;
    public float Threshold = 2;
    private string Name = "ButtonSwipe";
    private string NamePushButton = "ButtonPushCommon";

    private bool canSwipe = true;
    /// <summary>
    /// Количество элементов в доке
    /// </summary>
    public int GetItemsCount()
    {
        return items.Length;
    }

    /// <summary>
    /// Создаем Singleton, получаем количество элементов дока
    /// </summary>
    private void Awake()
    {
        items = GetComponentsInChildren<ItemController>();
        if (Instance == null) Instance = this;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Открытие Дока
    /// </summary>
    public void Open()
    {
        currentNum = SkinContainer.Instance.GetCurrentDroneNum();
        items[currentNum].Show();
        isActive = true;
    }

    /// <summary>
    /// Открытие дока в обучении
    /// </summary>
    public void OpenWithTutor()
    {
        SuperManager.Instance.GUIManager.DockBackForbiden = true;
        currentNum = SkinContainer.Instance.GetCurrentDroneNum();
        isActive = true;
        Tutor.Show(true, true);
        // The tutorial marks the SIZERS and SIZERL skins as bought and blocks paging until
        // OnTutorOkClick.
        BallObject obj = SkinContainer.Instance.GetBallByType(BallType.Type.SIZERS);
        obj.IsBought = true;
        obj = SkinContainer.Instance.GetBallByType(BallType.Type.SIZERL);
        obj.IsBought = true;
        canSwipe = false;
    }

    public void OnTutorOkClick()
    {
        AudioManager.PlayAudio(NamePushButton);
        SuperManager.Instance.GUIManager.DockBackForbiden = false;
        Tutor.Hide(true, true);
        // After the tutorial, the page shown is the saved selection read in OpenWithTutor.
        items[currentNum].Show();
        canSwipe = true;
    }

    /// <summary>
    /// Закрытие дока.
    /// </summary>
    public void Close()
    {
        items[currentNum].Hide(false, true);
        isActive = false;
        lastPos = null;
    }

    public bool GetClosedState()
    {
        return items[currentNum].GetClosedState();
    }

    /// <summary>
    /// Смещение вправо.
    /// </summary>
    public void MoveNext()
    {
        if (!canSwipe) return;
        currentNum++;

        // At the last page the index snaps back and nothing plays; with 4 items, index 3 becomes 4
        // and returns to 3.
        if (currentNum >= items.Length)
        {
            currentNum = items.Length - 1;
        }
        else
        {
            AudioManager.PlayAudio(Name);
            items[currentNum].Show(true, true);
            items[currentNum - 1].Hide(true, true);
        }
    }

    /// <summary>
    /// Смещение влево.
    /// </summary>
    public void MovePrev()
    {
        if (!canSwipe) return;
        currentNum--;

        if (currentNum < 0)
            currentNum = 0;
        else
        {
            AudioManager.PlayAudio(Name);
            items[currentNum].Show(false, true);
            items[currentNum + 1].Hide(false, true);
        }
    }

    /// <summary>
    /// Каждый кадр
    /// </summary>
    private void Update()
    {
        if (isActive)
        {
            if (GameState.MenuStatus == GameState.MenuState.DOCK)
            {
                GetSwipe();
            }
            else
            {
                // Outside the dock state the pending press is dropped, so a later release cannot
                // count as a swipe.
                lastPos = null;
            }

            Rotate();
        }
    }

    /// <summary>
    /// Вращение текущего скина
    /// </summary>
    private void Rotate()
    {
        // Spins about the vertical axis at 50 degrees a second on unscaled time, so the drone
        // keeps turning while the game is paused.
        items[currentNum].Drone.Rotate(50 * -Vector2.up * Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Свайп в доке
    /// </summary>
    private void GetSwipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector2 newPos = Input.mousePosition;
            if (lastPos.HasValue)
            {
                // A drag to the right by more than Threshold pixels shows the previous page, and a
                // drag to the left shows the next. For example, with Threshold 2, moving from x
                // 100 to x 110 gives +10 and calls MovePrev.
                if (newPos.x - lastPos.Value.x > Threshold)
                {
                    MovePrev();
                }

                if (newPos.x - lastPos.Value.x < -Threshold)
                {
                    MoveNext();
                }
            }

            // The release point is kept as lastPos until the next press replaces it.
            lastPos = newPos;
        }
    }
}
