/*
 * Builds a paged list from the server. On Start and on each GetItemListParam call it clears its
 * item and toggle children and posts the configured action, plus one optional filter field, to the
 * common Ajax handler. It then creates one item prefab per JSON record and one toggle per page
 * before initialising the page view. The filter is cleared after each request, so later loads are
 * unfiltered unless it is set again.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//列表对象
public class ItemList : MonoBehaviour
{
	public Transform tfToggleParent;  //Toggle父级
	public PageView pageView;         //翻页控件

	public string perfabItemName;     //Item预设体名称
	public string perfabToggleName;    //Toggle预设体名称
	public string actionName;          //AJAX请求的action名称
	public int pageSize;               //每页显示元素个数

	private JsonData jdList; //从服务器中获取的数据集
	private GameObject goItem;
	private GameObject goToggle;
	private ItemInfo itemInfo;
	private int toggleIndex;
	private int pageCount;
	private string paramName = string.Empty;
	private string paramValue = string.Empty;

	void Awake()
	{

	}

	void Start()
	{
		// Prefabs are loaded from Resources/Perfab by the names set in the Inspector.
		goItem = Resources.Load("Perfab/" + perfabItemName, typeof(GameObject)) as GameObject;
		goToggle = Resources.Load("Perfab/" + perfabToggleName, typeof(GameObject)) as GameObject;
		StartCoroutine(GetItemList(Common.serverURL + "Ajax/AjaxCommon.ashx"));
	}

	//按标签或搜索值获取列表
	public IEnumerator GetItemList(string url)
	{
		//删除原始数据
		for (int i = 0; i < transform.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed while this
			// loop runs and every old child is removed.
			Destroy(transform.GetChild(i).gameObject);
		}
		for (int i = 0; i < tfToggleParent.childCount; i++)
		{
			Destroy(tfToggleParent.GetChild(i).gameObject);
		}
		//异步获取JSON数据
		WWWForm form = new WWWForm();
		form.AddField("action", actionName);
		if (!paramName.Equals(string.Empty))
		{
			form.AddField(paramName, paramValue);
		}
		WWW www = new WWW(url, form);
		yield return www;
		// Expects a JSON array whose records carry id, title, content and icon, where icon is a
		// path relative to Common.serverURL.
		jdList = JsonMapper.ToObject(www.text);
		//遍历元素信息，创建列表元素
		if (jdList.Count > 0)
		{
			for (int i = 0; i < jdList.Count; i++)
			{
				RectTransform rtf = Instantiate(goItem).GetComponent<RectTransform>();
				rtf.SetParent(transform);
				rtf.name = "item&" + jdList[i]["id"].ToString();
				rtf.localScale = new Vector3(1, 1, 1);
				itemInfo = rtf.GetComponent<ItemInfo>();
				itemInfo.InitItemInfo(jdList[i]["id"].ToString(), jdList[i]["title"].ToString(), jdList[i]["content"].ToString(), Common.serverURL + jdList[i]["icon"].ToString());
			}
			//设置翻页控件
			if (pageSize > 1)
			{
				// Ceiling division: 10 items with pageSize 4 give (10 + 3) / 4 = 3 pages; a
				// pageSize of 1 or less gives one page per item.
				pageCount = (jdList.Count + pageSize - 1) / pageSize;
			}
			else
			{
				pageCount = jdList.Count;
			}
			for (int i = 0; i < pageCount; i++)
			{
				AddToggle(tfToggleParent, "listToggle&" + i);
			}
			pageView.Init();
		}
		paramName = string.Empty;
		paramValue = string.Empty;
	}
	//按标签或搜索值获取列表(带参数)
	public void GetItemListParam(string paramName, string paramValue)
	{
		this.paramName = paramName;
		this.paramValue = paramValue;
		StartCoroutine(GetItemList(Common.serverURL + "Ajax/AjaxCommon.ashx"));
	}
	//生成toggle
	private void AddToggle(Transform tfParent, string name)
	{
		RectTransform rtf = Instantiate(goToggle).GetComponent<RectTransform>();
		rtf.SetParent(tfParent);
		rtf.name = name;
		rtf.localScale = new Vector3(1, 1, 1);
		Toggle tgl = rtf.GetComponent<Toggle>();
		tgl.group = tfParent.GetComponent<ToggleGroup>();
		if (toggleIndex <= 0)
		{
			tgl.isOn = true;
		}
		else
		{
			tgl.isOn = false;
		}
		toggleIndex++;
	}
	//列表集合
	public JsonData JDList
	{
		set
		{
			jdList = value;
		}
		get
		{
			return jdList;
		}
	}
}
