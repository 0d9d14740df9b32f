/*
 * Loads a list of records from the server's common handler and fills a three-column grid with one
 * prefab instance per record, then resizes this panel and its parent to fit. Start sizes the cells
 * to a third of the panel width, loads the prefab from Resources and runs the first fetch.
 * GetItemListParam stores one extra form field that only the next fetch sends, since GetItemList
 * clears it when done. Each record is read for its id, title, content and icon fields and passed
 * to the item's ItemInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;

public class ItemListContent : MonoBehaviour {
    public Image listBG;
    /// <summary>
    /// perfabItemName picks the prefab under Resources/Perfab; actionName is sent as the "action"
    /// form field on every fetch.
    /// </summary>
    public string perfabItemName, actionName;
    public RectTransform rtParent;
    /// <summary>
    /// When true, the last row is padded with blank, non-clickable cells.
    /// </summary>
    public bool isCreateNull;

    /// <summary>
    /// Extra form field for the next request only; an empty name means none is sent.
    /// </summary>
    string paramName = string.Empty, paramValue = string.Empty;
    RectTransform rtPanel;
    GridLayoutGroup glgContent;
    Vector2 gridCellSize;
    JsonData jdList;
    GameObject goItem;
    ItemInfo itemInfo;

    /// <summary>
    /// Height of the area above the list: the panel starts at this height and the parent gets list
    /// height plus this.
    /// </summary>
    public int topHeight = 450;

    private void Start()
    {
        rtPanel = GetComponent<RectTransform>();
        gridCellSize = new Vector2(350, 350);
        glgContent = GetComponent<GridLayoutGroup>();
        // A third of the panel width fits three cells per row; the height stays 350.
        gridCellSize.x = rtPanel.rect.width / 3;
        glgContent.cellSize = gridCellSize;

        rtPanel.sizeDelta = new Vector2(0, topHeight);

        goItem = Resources.Load("Perfab/" + perfabItemName, typeof(GameObject)) as GameObject;

        StartCoroutine(GetItemList(Common.serverURL + "Ajax/AjaxCommon.ashx"));
    }

    public IEnumerator GetItemList(string url)
    {
        // Destroy takes effect at the end of the frame, so the child count and indexes stay stable
        // while this loop runs.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        WWWForm form = new WWWForm();
        form.AddField("action", actionName);
        if (!paramName.Equals(string.Empty))
        {
            form.AddField(paramName, paramValue);
        }
        WWW post = new WWW(url, form);
        yield return post;

        jdList = JsonMapper.ToObject(post.text);

        if (jdList.Count > 0)
        {
            for (int i = 0; i < jdList.Count; i++)
            {
                RectTransform rtItem;
                rtItem = Instantiate(goItem).GetComponent<RectTransform>();
                rtItem.SetParent(transform);
                // The object name carries the record id after "item&".
                rtItem.name = "item&" + jdList[i]["id"].ToString();
                // SetParent without a second argument keeps the world transform, so the local
                // scale is set back to one.
                rtItem.localScale = new Vector3(1, 1, 1);
                itemInfo = rtItem.GetComponent<ItemInfo>();
                itemInfo.InitItemInfo(jdList[i]["id"].ToString(), jdList[i]["title"].ToString(), jdList[i]["content"].ToString(), Common.serverURL + jdList[i]["icon"].ToString());
            }

            if(isCreateNull)
            {
                // For example, 7 records leave 1 in the last row, so 2 blank cells are added; 6
                // records add none.
                int overage = jdList.Count % 3;
                if (overage > 0)
                {
                    for (int i = 0; i < 3 - overage; i++)
                    {
                        RectTransform rtItem;
                        rtItem = Instantiate(goItem).GetComponent<RectTransform>();
                        rtItem.SetParent(transform);
                        rtItem.localScale = new Vector3(1, 1, 1);
                        // Blank cells keep the prefab look but take no clicks.
                        rtItem.GetComponent<Button>().enabled = false;
                    }
                }
            }

            // One row per three items. For example, 7 items gives 3 * 352 + 20 = 1076.
            rtPanel.sizeDelta = new Vector2(0, Mathf.Ceil(jdList.Count / 3f) * 352 + 20);
            // The parent grows with the list so it scrolls over header plus rows.
            rtParent.sizeDelta = new Vector2(0, rtPanel.sizeDelta.y + topHeight);
            if (listBG != null)
            {
                listBG.enabled = true;
            }
        }

        // Cleared even when the list is empty, so a filter never carries over to a later fetch.
        paramName = string.Empty;
        paramValue = string.Empty;
    }

    /// <summary>
    /// Passing an empty name refetches the list with no extra field.
    /// </summary>
    public void GetItemListParam(string paramName, string paramValue)
    {
        this.paramName = paramName;
        this.paramValue = paramValue;

        StartCoroutine(GetItemList(Common.serverURL + "Ajax/AjaxCommon.ashx"));
    }

    /// <summary>
    /// Last parsed response, or whatever a caller assigned.
    /// </summary>
    public JsonData JDList {
        get
        {
            return jdList;
        }
        set
        {
            jdList = value;
        }
    }

}
