/*
 * Keeps the screen awake, sends item clicks to the showroom detail, the product detail or the
 * product-type list, and handles the back key. Panels such as Collect set Common.subMenuName while
 * they are enabled. A back press closes the panel of that name; with none open it shows a tip, and
 * a second press within two seconds quits. ShowMasker fades an overlay in and back out.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Manager : MonoBehaviour {
    public Image masker;

	public RoomInfo roomInfo;					// 展厅信息
	public ProductInfo productInfo;				// 产品信息
	public ItemListContent roomItemList;				// 展厅列表
	public ItemListContent proItemList;					// 产品列表
	public ItemList roomTopItemList;			// 展厅Top列表
	public ItemList proTopItemList;				// 产品Top列表

    public GameObject goProType;
    public UITips uiTips;

	private bool isTiming;
	private float countDown;

    private bool isExit;

    public GameObject[] goSubMenus;

    void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	
	void Update () {
        // 返回键
        CheckBackKey();
    }

	/// <summary>
	/// 点击查看详情（展厅及产品）
	/// </summary>
	/// <param name="id">产品id</param>
	/// <param name="type">类型（1：展厅详情；2：产品详情）</param>
	public void ItemInfoClick(string id, int type){
		switch (type){
			case 1:
                roomInfo.gameObject.SetActive (true);

                // On phones the showroom detail is forced to landscape.
                if (Common.isPhone)
                {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                }

                StartCoroutine (roomInfo.ShowRoomInfo (id));
				break;
			case 2:
                productInfo.gameObject.SetActive (true);
				StartCoroutine (productInfo.ShowProductInfo (id));
				break;
			case 3:
                proItemList.gameObject.SetActive(true);
                // Case 3 treats id as a product type, so the product list is filtered by the
                // pro_type parameter and the type picker is hidden. Any other type does nothing.
                proItemList.GetItemListParam("pro_type", id);

                goProType.SetActive(false);
                break;
		}
	}

	/// <summary>
	/// 检测Back键点击情况
	/// </summary>
	private void CheckBackKey(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			// A countDown of 0 means no press is pending. The first press closes the open sub
			// panel whose name matches Common.subMenuName, leaving no press pending, or warns that a
			// second press will quit.
			if(countDown == 0){
				// Stores the time of the first press, which the check below clears once more than
				// 2 seconds pass. A press at 10.0 expires after 12.0.
				countDown = Time.time;
				isTiming = true;

                isExit = true;

                for (int i = 0; i < goSubMenus.Length; i++)
                {
                    if (goSubMenus[i].name.Equals(Common.subMenuName))
                    {
                        goSubMenus[i].SetActive(false);

                        isExit = false;
                        countDown = 0;

                        break;
                    }
                }

                if (isExit){
                    uiTips.ShowTips("再按一次退出");
                }
                
			}else{
                // Restores the system sleep setting before quitting, undoing the NeverSleep set in
                // Start.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                Application.Quit ();
			}
		}

		if(isTiming && Time.time - countDown > 2){
			countDown = 0;
			isTiming = false;
		}
	}

    public void ShowMasker(){
        masker.gameObject.SetActive(true);

        // Fades to opaque over 0.3 s, then HideMasker fades back out over another 0.3 s and
        // MaskerHideOver deactivates the overlay, 0.6 s in all.
        masker.DOFade(1, 0.3f).OnComplete(HideMasker);        
    }

    private void HideMasker(){
        masker.gameObject.SetActive(true);

        masker.DOFade(0, 0.3f).OnComplete(MaskerHideOver);
    }

    private void MaskerHideOver(){
        masker.gameObject.SetActive(false);
    }
}
