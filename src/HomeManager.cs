/*
 * Drives the home page: the scan button hands over to the scan panel, two tabs switch one shared
 * scroll view between room and product content, and ItemInfoClick routes a selected item by type.
 * On phones the screen orientation is changed to suit each destination.
 */
using BarcodeScanner;
using BarcodeScanner.Scanner;
using BarcodeScannerCustom.Scanner;
using Wizcorp.Utils.Logger;
using Vuforia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class HomeManager : MonoBehaviour
{
	public ScrollRect srContent;
	public Scrollbar sContentBar;
	public RectTransform rtfRoom;
	public RectTransform rtfProduct;
	public Button btnScan;
	public Button btnRoom;
	public Button btnProduct;
	public Button btnSearch;
	public GameObject goBottom;
	public GameObject goScan;
	public GameObject goRoom;
	public GameObject goProduct;
	public RoomInfo roomInfo;
	public ProductInfo productInfo;
	public ItemListContent roomItemList;
	public ItemListContent proItemList;
	public GameObject goProType;
	private GameObject roomLine;
	private GameObject productLine;

	private void OnEnable()
	{
		// Resets the scrollbar 0.1 s after the page is shown, through UpdateContentBar.
		Invoke("UpdateContentBar", 0.1f);
	}

	private void Start()
	{
		btnScan.onClick.AddListener(() => { btnScan_Click(); });
		btnRoom.onClick.AddListener(() => { btnRoom_Click(); });
		btnProduct.onClick.AddListener(() => { btnProduct_Click(); });
		btnSearch.onClick.AddListener(() => { btnSearch_Click(); });
		// Each tab button must have a child named "Line", used as its selected-tab marker; without
		// it this line throws.
		roomLine = btnRoom.transform.Find("Line").gameObject;
		productLine = btnProduct.transform.Find("Line").gameObject;
	}

	//扫码按钮事件
	private void btnScan_Click()
	{
		if (Common.isPhone)
		{
			// AutoRotation lets the scan view turn freely; ARScan sets portrait again when it
			// closes.
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		goBottom.SetActive(false);
		gameObject.SetActive(false);
		goScan.SetActive(true);
	}
	//房间按钮事件
	private void btnRoom_Click()
	{
		goProduct.SetActive(false);
		goRoom.SetActive(true);
		roomLine.SetActive(true);
		productLine.SetActive(false);
		// Both tabs share one ScrollRect, so its content is swapped and the scrollbar reset to 1,
		// the same value used when the page opens.
		srContent.content = rtfRoom;
		sContentBar.value = 1;
	}
	//产品按钮事件
	private void btnProduct_Click()
	{
		goRoom.SetActive(false);
		goProduct.SetActive(true);
		roomLine.SetActive(false);
		productLine.SetActive(true);
		srContent.content = rtfProduct;
		sContentBar.value = 1;
	}
	//搜索按钮事件
	private void btnSearch_Click()
	{

	}

	//首页打开时重置滚动条
	private void UpdateContentBar()
	{
		sContentBar.value = 1;
	}

	//获取信息
	public void ItemInfoClick(string id, int type)
	{
		// Type 1 opens room details, in landscape on phones; 2 opens product details; 3 reloads
		// the product list filtered by pro_type with id as its value and hides the type picker;
		// any other value does nothing.
		if (type == 1)
		{
			roomInfo.gameObject.SetActive(true);
			if (Common.isPhone)
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
			StartCoroutine(roomInfo.ShowRoomInfo(id));
		}
		else if (type == 2)
		{
			productInfo.gameObject.SetActive(true);
			StartCoroutine(productInfo.ShowProductInfo(id));
		}
		else if (type == 3)
		{
			proItemList.GetItemListParam("pro_type", id);
			goProType.SetActive(false);
		}
	}
}
