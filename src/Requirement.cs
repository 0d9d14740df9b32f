/*
 * Collects a product requirement and a functional requirement from a logged-in member and posts
 * them with the member's id. Enabling the panel sends users without member info to the login
 * panel. A reply of exactly "1" closes the panel, and any other reply leaves it open with the text
 * kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Requirement : MonoBehaviour
{
    public Member member;
    public InputField txtProduct;
    public InputField txtFunctional;
    public Button btnClose;
    public Button btnSave;

    void Start()
    {
        btnSave.onClick.AddListener(() => { btnSave_Click(); });
        btnClose.onClick.AddListener(() => { btnClose_Click(); });
    }

    void btnSave_Click()
    {
        // Uses Member.UserID, set by Member.GetMemberInfo; the text is trimmed but may be empty.
        StartCoroutine(Save(Common.serverURL + "Ajax/AjaxCommon.ashx", member.UserID, txtProduct.text.Trim(), txtFunctional.text.Trim()));
    }

    private void OnEnable()
    {
        Common.subMenuName = "RequirementsPanel";
        if (member.JDMemberInfo == null)
        {
            member.userLogin.gameObject.SetActive(true);
            gameObject.SetActive(false);
            return;
        }
    }

    private void OnDisable()
    {
        Common.subMenuName = string.Empty;
        btnClose_Click();
    }

    void btnClose_Click()
    {
        gameObject.SetActive(false);
    }

    IEnumerator Save(string url, string id, string proReq, string funReq)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "requirement");
        form.AddField("member_id", id);
        form.AddField("pro_requirements", proReq);
        form.AddField("functional_requirements", funReq);
        WWW post = new WWW(url, form);
        yield return post;
        // No message is shown on failure, and a network error also ends here because its text does
        // not match.
        if (post.text.Equals("1"))
        {
            gameObject.SetActive(false);
        }
    }
}
