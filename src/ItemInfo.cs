/*
 * Fills one list entry with an id, title, indented description and icon, and forwards clicks with
 * its id and type to the scene's Manager object. The icon is read from a local cache file named
 * after the URL's last path segment; if that file is missing, the image is downloaded, saved to
 * that file as PNG and then loaded from it.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//列表元素
public class ItemInfo : MonoBehaviour
{
	public Image icon;             //产品/房间图片
	public Text lblTitle;          //标题
	public Text lblContent;          //描述
	public Button btnClick;            //信息事件按钮
	public int type;               //类型：1(房间)、2(产品)
	private Manager manager;
	private string itemID;
	private string itemName;
	private Texture2D wwwTex;
	private string fileName;
	private string path;

	void Start()
	{
		manager = GameObject.Find("Manager").GetComponent<Manager>();
		btnClick.onClick.AddListener(() => { btnClick_Click(); });
	}
	//初始化元素信息
	public void InitItemInfo(string itemID, string itemTitle, string itemContent, string itemIcon)
	{
		ItemID = itemID;
		if (lblTitle != null)
		{
			lblTitle.text = itemTitle;
		}
		if (lblContent != null)
		{
			// Prefixed with two full-width spaces to indent the first line.
			lblContent.text = "　　" + itemContent;
		}
		LoadImage(itemIcon);
	}

	//加载图片
	private void LoadImage(string iconURL)
	{
		// Kept in a field because DownloadImage saves to it after the download finishes; for
		// example, a URL ending in /img/a.png caches under the name a.png.
		path = Common.PathForFile(iconURL.Substring(iconURL.LastIndexOf('/') + 1), "Belratro");
		if (File.Exists(path))
		{
			wwwTex = Common.GetNativeFile(path);
			icon.sprite = Sprite.Create(wwwTex, new Rect(0, 0, wwwTex.width, wwwTex.height), new Vector2(0, 0));
		}
		else
		{
			StartCoroutine(DownloadImage(iconURL));
		}
	}

	IEnumerator DownloadImage(string iconURL)
	{
		WWW www = new WWW(iconURL);
		yield return www;
		// On a download error nothing is saved and the icon keeps its current sprite.
		if (string.IsNullOrEmpty(www.error))
		{
			byte[] bytes = www.texture.EncodeToPNG();
			Common.SaveNativeFile(bytes, path);
			Resources.UnloadUnusedAssets();
			www.Dispose();
			wwwTex = Common.GetNativeFile(path);
			icon.sprite = Sprite.Create(wwwTex, new Rect(0, 0, wwwTex.width, wwwTex.height), new Vector2(0, 0));
		}
	}

	//设置控件单击事件
	void btnClick_Click()
	{
		manager.ItemInfoClick(itemID, type);
	}
	//元素信息:ID
	public string ItemID
	{
		set
		{
			itemID = value;
		}
		get
		{
			return itemID;
		}
	}
	//元素信息:Name
	public string ItemName
	{
		set
		{
			itemName = value;
		}
		get
		{
			return itemName;
		}
	}
}
