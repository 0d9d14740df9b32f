/*
 * Wires the buttons of the personal page to the panels they open. Every opening button also
 * activates goMemberPanel, and all except login also activate this object's parent before showing
 * their panel. The opened panels decide for themselves whether a login is needed.
 */
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

public class MineManager : MonoBehaviour
{
    public Button btnLogin;
    public Button btnCollect;
    public Button btnMemberInfo;
    public Button btnQRCode;
    public Button btnRequirement;
    public Button btnCancel;

    public GameObject goMemberPanel;
    public GameObject goLogin;
    public GameObject goCollent;
    public GameObject goMemberInfo;
    public GameObject goQRCode;
    public GameObject goRequirement;
    public GameObject goCencel;

    void Start()
    {
        btnLogin.onClick.AddListener(() => { btnLogin_Click(); });
        btnCollect.onClick.AddListener(() => { btnCollect_Click(); });
        btnMemberInfo.onClick.AddListener(() => { btnMemberInfo_Click(); });
        btnQRCode.onClick.AddListener(() => { btnQRCode_Click(); });
        btnRequirement.onClick.AddListener(() => { btnRequirement_Click(); });
        btnCancel.onClick.AddListener(() => { btnCancel_Click(); });
    }
     
    void btnLogin_Click()
    {
        // Unlike the other buttons, login does not activate this object's parent.
        goMemberPanel.SetActive(true);
        goLogin.SetActive(true);
    }
    void btnCollect_Click()
    {
        goMemberPanel.SetActive(true);
        transform.parent.gameObject.SetActive(true);
        goCollent.SetActive(true);
    }
    void btnMemberInfo_Click()
    {
        goMemberPanel.SetActive(true);
        transform.parent.gameObject.SetActive(true);
        // The member info panel fills itself in its own OnEnable, or redirects to login when no
        // info is loaded.
        goMemberInfo.SetActive(true);
    }
    void btnQRCode_Click()
    {
        goMemberPanel.SetActive(true);
        transform.parent.gameObject.SetActive(true);
        goQRCode.SetActive(true);
    }
    void btnRequirement_Click()
    {
        goMemberPanel.SetActive(true);
        transform.parent.gameObject.SetActive(true);
        goRequirement.SetActive(true);
    }
    void btnCancel_Click()
    {
        // Only shows the confirmation object; no member state changes here.
        goCencel.SetActive(true);
    }
}
