/*
 * After confirmation, logs the member out by resetting Member to its signed-out state and clearing
 * the saved user name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserCancel : MonoBehaviour
{
    public Member member;
    public Button btnCancel;
    public Button btnConfirm;
    public Button btnClose;

    void Start()
    {
        btnConfirm.onClick.AddListener(() => { btnConfirm_Click(); });
        btnClose.onClick.AddListener(() => { btnClose_Click(); });
    }

    void btnConfirm_Click()
    {
        // Restores the default head image and the title text shown before login.
        member.imgHead.sprite = Resources.Load<Sprite>("images/head");
        member.lblTitle.text = "登录";
        member.UserName = string.Empty;
        member.UserID = string.Empty;
        member.NickName = string.Empty;
        // Null is what the other panels test to send the user to login.
        member.JDMemberInfo = null;
        btnCancel.gameObject.SetActive(false);
        // Emptying member.txt means Member.OnEnable finds no saved name next time.
        Common.WriteFileString("member.txt", string.Empty);
        gameObject.SetActive(false);
    }

    void btnClose_Click()
    {
        gameObject.SetActive(false);
    }
}
