/*
 * Runs a customer-service chat panel that shows each typed message as a customer bubble and
 * answers it with a fixed service bubble that offers a phone number. On Start it loads both bubble
 * prefabs, wires the send and close buttons and starts a coroutine. The coroutine looks up a
 * location by IP, posts the city to the app server for a phone number, then adds the first service
 * reply. The phone field is shared, so replies added before the coroutine finishes show the
 * default number.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CustomerServiceManager : MonoBehaviour
{
    public UIManager uiManager;
    public InputField txtSend;
    public Button btnSend;
    public Button btnClose;
    public Transform tfContentParent;
    public ScrollRect scrollrect;

    private GameObject goService;
    private GameObject goCustomer;
    WWW www;
    string url = "http://api.map.baidu.com/location/ip?ak=YOUR_BAIDU_MAP_AK&coor=bd09ll";
    int rowSize = 20;                           //查询的记录数
    int rowCount = 1;                           //查询的页面
    string phone = "400-00000000";

    void Start()
    {
        // Both prefabs must load, because every bubble is made by instantiating them.
        goService = Resources.Load("Perfab/ServiceInfo", typeof(GameObject)) as GameObject;
        goCustomer = Resources.Load("Perfab/CustomerInfo", typeof(GameObject)) as GameObject;

        btnSend.onClick.AddListener(() => { btnSend_Click(); });
        btnClose.onClick.AddListener(() => { btnClose_Click(); });

        StartCoroutine(Request());
    }

    private void btnSend_Click()
    {
        // Input of only spaces is ignored, and the trimmed text is what gets shown.
        if (!txtSend.text.Trim().Equals(string.Empty))
        {
            RectTransform goCustomerInfo = Instantiate(goCustomer).GetComponent<RectTransform>();
            // SetParent makes the new bubble the last child of the content, after earlier bubbles.
            goCustomerInfo.SetParent(tfContentParent);
            string content = txtSend.text.Trim();
            Text lblCustomerSend = goCustomerInfo.transform.Find("ImgContent/lblSend").GetComponent<Text>();
            lblCustomerSend.text = content;
            txtSend.text = string.Empty;

            AddService();

            // The ScrollRect drives its vertical scrollbar bottom-to-top, so 0 scrolls to the
            // newest bubble.
            scrollrect.verticalScrollbar.value = 0;
        }
    }

    private void OnEnable()
    {
        Common.subMenuName = "ServicePanel";
    }

    private void OnDisable()
    {
        Common.subMenuName = string.Empty;
        // The close path also runs when the panel is deactivated from elsewhere, so ChangeMenu(0)
        // still happens.
        btnClose_Click();
    }

    private void btnClose_Click()
    {
        this.gameObject.SetActive(false);

        uiManager.ChangeMenu(0);
    }

    private void AddService()
    {
        RectTransform goServiceInfo = Instantiate(goService).GetComponent<RectTransform>();
        goServiceInfo.SetParent(tfContentParent);
        Text lblServiceSend = goServiceInfo.transform.Find("ImgContent/btnCall/Text").GetComponent<Text>();

        lblServiceSend.text = "您好！该功能还未开放，为您带来不便实属抱歉，详情您可致电<color=#FFC714>" + phone + " </color>直接进行咨询。";
        // The CallTel button dials the same number the reply text shows.
        goServiceInfo.transform.Find("ImgContent/btnCall").GetComponent<CallTel>().PhoneNumber = phone;
    }

    /// <summary>
    /// 请求获取定位信息，根据定位信息获取固话电话
    /// </summary>
    /// <returns></returns>
    IEnumerator Request()
    {
        www = new WWW(url);
        yield return www;//等待读取完毕

        // If the location request fails, nothing is posted and no service reply is added. A reply
        // without content (an error status) asks with no city.
        if (string.IsNullOrEmpty(www.error))
        {
            var req = JsonMapper.ToObject<ResponseBody>(www.text);
            www = null;
            //创建表单
            WWWForm form = new WWWForm();
            form.AddField("action", "link_phone");
            // With no content, an empty city is sent.
            form.AddField("city_name", req.content == null ? string.Empty : req.content.address_detail.city);

            //发送带有表单数据的请求到服务器
            www = new WWW(Common.serverURL + "Ajax/AjaxCommon.ashx", form);
            yield return www;//等待读取完毕
            // The response body is used as the phone number verbatim, and a failed request or an
            // empty body keeps the current number.
            if (string.IsNullOrEmpty(www.error) && !www.text.Equals(string.Empty))
            {
                // The number is set before AddService, so this reply and later ones use the
                // server's number.
                phone = www.text;
            }

            AddService();
        }
    }
}
