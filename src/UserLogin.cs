/*
 * Handles sign-in by phone verification code or by WeChat or QQ authorization, each path ending in
 * Member.GetMemberInfo. Every login path requires the agreement toggle; sending a code does not.
 * For phone login the SMS SDK sends and checks the code, and this class, registered as its
 * handler, receives the result in onComplete or onError; one fixed number and code pair skips the
 * SDK. Third-party login goes through ShareSDK, whose AuthHandler passes on the platform's user
 * id, nickname and icon. A once-per-second counter disables the get-code button for about 30
 * seconds after a request.
 */
using System.Collections;
using cn.SMSSDK.Unity;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;
using LitJson;

public class UserLogin : MonoBehaviour, SMSSDKHandler
{
    public UITips uiTips;
    public Member member;
    public Button btnLogin;
    public Button btnGetCode;
    public Button btnWXLogin;
    public Button btnQQLogin;
    public Button btnClose;
    public Button btnUserAgreement;
    public Button btnPrivacyPolicy;
    public InputField txtUserName;
    public InputField txtCode;
    public Toggle cbUserSelect;
    public UserAgreement userAgreement;
    public SMSSDK smssdk;
	public ShareSDK ssdk;

    private Text lblCodeInfo;
    /// <summary>
    /// Seconds left in the resend countdown; SendCode decrements it.
    /// </summary>
    private int codeTime;

    void Start()
    {
        smssdk.init("YOUR_SMS_APP_KEY", "YOUR_SMS_APP_SECRET", false);
        smssdk.setHandler(this);
        btnLogin.onClick.AddListener(() => { btnLogin_Click(); });
        btnGetCode.onClick.AddListener(() => { btnGetCode_Click(); });
        btnWXLogin.onClick.AddListener(() => { btnWXLogin_Click(); });
        btnQQLogin.onClick.AddListener(() => { btnQQLogin_Click(); });
        btnClose.onClick.AddListener(() => { btnClose_Click(); });
        btnUserAgreement.onClick.AddListener(() => { btnUserAgreement_Click(); });
        btnPrivacyPolicy.onClick.AddListener(() => { btnPrivacyPolicy_Click(); });
        // The countdown label is a child named lblCodeInfo of the get-code button.
        lblCodeInfo = btnGetCode.transform.Find("lblCodeInfo").GetComponent<Text>();
    }

    private void OnEnable()
    {
        Common.subMenuName = "LoginPanel";
    }

    private void OnDisable()
    {
        Common.subMenuName = string.Empty;
        btnClose_Click();
    }

    void btnLogin_Click()
    {
        if (!cbUserSelect.isOn)
        {
            uiTips.ShowTips("请先勾选页面下方的“同意《用户协议》和《隐私政策》”");
            return;
        }
        if (txtUserName.text.Equals(string.Empty))
        {
            uiTips.ShowTips("请输入手机号码");
            return;
        }
        if (txtCode.text.Equals(string.Empty))
        {
            uiTips.ShowTips("请输入验证码");
            return;
        }
        // For this exact number and code the SMS check is skipped and member info is requested
        // directly; the coroutine already holds its arguments, so the fields can be cleared right
        // after.
        if (txtUserName.text.Equals("13800000000") && txtCode.text.Equals("888888"))
        {
            StartCoroutine(member.GetMemberInfo(Common.serverURL + "Ajax/AjaxCommon.ashx", txtUserName.text.Trim(), txtUserName.text.Trim(), string.Empty));
            txtUserName.text = string.Empty;
            txtCode.text = string.Empty;
        }
        else
        {
            // Country code 86; the result arrives asynchronously in onComplete or onError.
            smssdk.commitCode(txtUserName.text, "86", txtCode.text);
        }


    }
    void btnGetCode_Click()
    {
        // Sends without checking the number or the agreement toggle.
        smssdk.getCode(CodeType.CodeTypeMessage, txtUserName.text, "86", null);
        btnGetCode.interactable = false;
        codeTime = 30;
        // First tick after one second, then one tick every second.
        InvokeRepeating("SendCode",1,1);
    }

    void btnWXLogin_Click()
    {
        if (!cbUserSelect.isOn)
        {
            uiTips.ShowTips("请先勾选页面下方的“同意《用户协议》和《隐私政策》”");
            return;
        }
        // The handler is set before each authorization, so both platforms report to AuthHandler.
        ssdk.authHandler = AuthHandler;
        ssdk.Authorize(PlatformType.WeChat);
    }

    void btnQQLogin_Click()
    {
        if (!cbUserSelect.isOn)
        {
            uiTips.ShowTips("请先勾选页面下方的“同意《用户协议》和《隐私政策》”");
            return;
        }
        ssdk.authHandler = AuthHandler;
        ssdk.Authorize(PlatformType.QQ);
    }

    void btnClose_Click()
    {
        gameObject.SetActive(false);
    }

    void btnUserAgreement_Click()
    {
        userAgreement.gameObject.SetActive(true);
        userAgreement.ShowContent(1);
    }
    void btnPrivacyPolicy_Click()
    {
        userAgreement.gameObject.SetActive(true);
        userAgreement.ShowContent(2);
    }

    #region 短信验证码接口
    /// <summary>
    /// Only a completed code check starts the member request; other completed actions, such as
    /// sending a code, are ignored.
    /// </summary>
    public void onComplete(int action, object resp)
    {
        ActionType at = (ActionType)action;
        if (at == ActionType.CommitVerificationCodeReturnCompleted)
        {
            // Reads the phone field at callback time, so it uses whatever the field holds when the
            // SDK answers.
            StartCoroutine(member.GetMemberInfo(Common.serverURL + "Ajax/AjaxCommon.ashx", txtUserName.text.Trim(), txtUserName.text.Trim(), string.Empty));
        }
    }

    public void onError(int action, object resp)
    {
        // Any SDK error, including a failure to send the code, shows the same message.
        uiTips.ShowTips("验证失败！");
    }
    #endregion

    private void SendCode()
    {
        // Trace: with codeTime 30 the first tick shows 30, and the ticks count down until the 29th
        // shows 2; on the 30th tick codeTime is 1, so the timer stops and the button is enabled
        // again.
        if(codeTime <= 1)
        {
            CancelInvoke("SendCode");
            lblCodeInfo.text = "获取验证码";
            btnGetCode.interactable = true;
        }
        else
        {
            lblCodeInfo.text = "（"+ codeTime+ "）秒后重新发送验证码";
            codeTime--;
        }
    }

    #region 授权回调
    void AuthHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        // Non-success states are ignored without a message.
        if (state == ResponseState.Success)
        {
            // The Hashtable is round-tripped through JSON so its keys can be read with JsonData.
            JsonData jd = JsonMapper.ToObject(JsonMapper.ToJson(data));
            // The platform userID becomes the user name sent to the server, and Member later
            // writes it to member.txt.
            StartCoroutine(member.GetMemberInfo(Common.serverURL + "Ajax/AjaxCommon.ashx", jd["userID"].ToString(), jd["nickname"].ToString(), jd["icon"].ToString()));
        }

    }
    #endregion
}
