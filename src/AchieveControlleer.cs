using UnityEngine;

public class AchieveControlleer : MonoBehaviour
{
    public Achieve[] achieves;

    public static AchieveControlleer Instance;

    InformationPanel info;

    void Awake()
    {
        // The first living instance is kept; later ones do not replace it.
        if (Instance == null) Instance = this;

        info = GetComponent<InformationPanel>();
    }

    public void Hide()
    {
        info.Hide(true, true);
    }

    public void Show()
    {
        // Rows refresh before the panel opens, so they show the current saved state.
        foreach(var a in achieves)
            a.UpdateView();

        info.Show(true, true);
    }
}
