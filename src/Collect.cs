/*
 * Lists the signed-in member's saved showrooms or saved products in a two-column grid, with two
 * tab buttons to switch between them. Enabling the panel sets Common.subMenuName and then either
 * opens login or loads the showroom tab. GetList clears the grid, posts the member id and type,
 * and spawns one ListCollect prefab per JSON entry, passing each ItemInfo the type and the entry's
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

using Object = System.Object;

using System.Collections;

using LitJson;
public class Collect : MonoBehaviour {
	// 成员
	public Member member;
	// 节点
	public Transform tfParent;
	public Button btnRoom;
	public Button btnProduct;
	public Button btnClose;
	// 分类
	private JsonData jdList;
	// 预制件
	private GameObject goItem;
	private ItemInfo itemInfo;
	private GameObject goRoom;
	private GameObject goProduct;

	private RectTransform rtParent;

	void Awake () {
        // The ListCollect prefab is loaded once here and cloned for every list entry in GetList.
        goItem = Resources.Load("Perfab/ListCollect", typeof(GameObject)) as GameObject; 

		// 事件监听
		btnRoom.onClick.AddListener(() => {btnRoom_Click();});
		btnProduct.onClick.AddListener(() => {btnProduct_Click();});
		btnClose.onClick.AddListener(() => {btnClose_Click();});

		// 节点赋值
		goRoom = btnRoom.transform.Find("Image").gameObject;
		goProduct = btnProduct.transform.Find("Image").gameObject;
		// 组件赋值
		rtParent = tfParent.GetComponent<RectTransform>();
	}

	void OnEnable () {
		Common.subMenuName = "CollectPanel";

		// No member info means nobody is signed in, so the login panel opens and this panel closes
		// instead of loading a list.
		if(member.JDMemberInfo == null){
			member.userLogin.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}else{
			btnRoom_Click();
		}
	}

	void OnDisable(){
		// Clearing the name stops Manager's back-key check from matching this panel.
		Common.subMenuName = string.Empty;
		btnClose_Click();
	}


	void btnClose_Click(){
		gameObject.SetActive(false);
	}

	void btnRoom_Click(){
		goRoom.SetActive(true);
		goProduct.SetActive(false);
		// Type 1 asks the service for saved showrooms; type 2, in the product handler, asks for
		// saved products. Stopping the other tab's request keeps its items out of this list.
		StopAllCoroutines();
		StartCoroutine(GetList(Common.serverURL+"Ajax/AjaxCommon.ashx",1));
	}
	void btnProduct_Click(){
		goRoom.SetActive(false);
		goProduct.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(GetList(Common.serverURL+"Ajax/AjaxCommon.ashx",2));
	}

	public IEnumerator GetList(string url, int type){
		// 清空父级
		for(int i=0; i<tfParent.childCount; i++){
			// Destroy only removes the children at the end of the frame, so childCount stays fixed
			// during this loop and every old item is reached.
			Destroy(tfParent.GetChild(i).gameObject);
		}

		 WWWForm form = new WWWForm();
		    form.AddField("action", "member_collect");
		    form.AddField("member_id", member.UserID);
			form.AddField("type", type);

		WWW post = new WWW(url, form);
		yield return post;

		jdList = JsonMapper.ToObject(post.text);


		if(jdList.Count > 0){
			// Items sit two per row at 530 units each, so 5 entries give ceil(2.5) = 3 rows and a
			// height of 1590. An empty reply leaves the old height unchanged.
			rtParent.sizeDelta = new Vector2(rtParent.sizeDelta.x, Mathf.Ceil(jdList.Count / 2f) * 530);

			for(int i=0; i<jdList.Count; i++){
				GameObject go = Instantiate(goItem);
				go.GetComponent<RectTransform>().SetParent(tfParent);
				go.name = "item&" + jdList[i]["id"].ToString();
				go.transform.localScale = new Vector3(1,1,1);

				itemInfo = go.GetComponent<ItemInfo>();
				itemInfo.type = type;
				itemInfo.InitItemInfo(jdList[i]["id"].ToString(), jdList[i]["title"].ToString(), jdList[i]["content"].ToString(), Common.serverURL + jdList [i] ["icon"].ToString());
			}
		}
	}

}
