using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 翻页控件: one toggle a page under tfToggleParent; turning a toggle on scrolls scrollRect to that
/// page.
/// </summary>
public class PageView : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Transform tfToggleParent;

    /// <summary>
    /// Called by ItemList once its items and toggles are in place; shows the first page.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < tfToggleParent.childCount; i++)
        {
            int page = i;
            tfToggleParent.GetChild(i).GetComponent<Toggle>().onValueChanged.AddListener((isOn) => {
                if (isOn)
                {
                    ShowPage(page);
                }
            });
        }
        tfToggleParent.GetChild(0).GetComponent<Toggle>().isOn = true;
        ShowPage(0);
    }

    private void ShowPage(int page)
    {
        int pageCount = tfToggleParent.childCount;
        scrollRect.horizontalNormalizedPosition = pageCount > 1 ? (float)page / (pageCount - 1) : 0;
    }
}
