/*
 * Lets a logged-in member view and edit a profile as either a hospital member (type 1) or a
 * distributor (type 2). OnEnable fills the input fields from the first entry of the Member's
 * JDMemberInfo, or sends the user to the login panel when that data is null. The two type buttons
 * switch which fields and marker images are shown. Save posts every field, hidden ones included,
 * with the chosen type to the server's common endpoint. A successful reply replaces
 * Member.JDMemberInfo with the returned JSON and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class EditMemberInfo : MonoBehaviour
{
    public Member member;
    public InputField txtName;
    public InputField txtHospital;
    public InputField txtDepartment;
    public InputField txtTitle;
    public InputField txtCompanyName;
    public InputField txtPost;
    public InputField txtPhone;
    public Button btnHospital;
    public Button btnDistributor;
    public Button btnSave;
    public Button btnClose;
    /// <summary>
    /// Child objects named "Image" under the two type buttons, looked up in Start and used as the
    /// markers for the selected type.
    /// </summary>
    private GameObject goHospital;
    private GameObject goDistributor;

    /// <summary>
    /// Sent as the "type" field: 1 for hospital, 2 for distributor. Only the two type buttons
    /// change it; reopening the panel does not reset it or the field visibility.
    /// </summary>
    private int type = 1;
    void Start()
    {
        btnHospital.onClick.AddListener(() => { btnHospital_Click(); });
        btnDistributor.onClick.AddListener(() => { btnDistributor_Click(); });
        btnSave.onClick.AddListener(() => { btnSave_Click(); });
        btnClose.onClick.AddListener(() => { btnClose_Click(); });
        goHospital = btnHospital.transform.Find("Image").gameObject;
        goDistributor = btnDistributor.transform.Find("Image").gameObject;
    }
    /// <summary>
    /// Shows the hospital, department and title fields and hides the company and post fields;
    /// btnDistributor_Click does the reverse.
    /// </summary>
    void btnHospital_Click()
    {
        type = 1;
        txtHospital.gameObject.SetActive(true);
        txtDepartment.gameObject.SetActive(true);
        txtTitle.gameObject.SetActive(true);
        txtCompanyName.gameObject.SetActive(false);
        txtPost.gameObject.SetActive(false);
        goHospital.SetActive(true);
        goDistributor.SetActive(false);
    }
    void btnDistributor_Click()
    {
        type = 2;
        txtHospital.gameObject.SetActive(false);
        txtDepartment.gameObject.SetActive(false);
        txtTitle.gameObject.SetActive(false);
        txtCompanyName.gameObject.SetActive(true);
        txtPost.gameObject.SetActive(true);
        goHospital.SetActive(false);
        goDistributor.SetActive(true);
    }
    void btnSave_Click()
    {
        // Values are trimmed at click time; UserID and UserName come from the Member component,
        // not from the inputs.
        StartCoroutine(SaveInfo(Common.serverURL + "Ajax/AjaxCommon.ashx", member.UserID, 
            type, member.UserName, txtName.text.Trim(), txtHospital.text.Trim(),
            txtCompanyName.text.Trim(), txtDepartment.text.Trim(),
            txtTitle.text.Trim(), txtPost.text.Trim(),txtPhone.text.Trim()));
    }
    void btnClose_Click()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        Common.subMenuName = "MemberInfoPanel";
        // A null JDMemberInfo means nobody is logged in, so the login panel is shown and this
        // panel closes itself before reading any field.
        if (member.JDMemberInfo == null)
        {
            member.userLogin.gameObject.SetActive(true);
            gameObject.SetActive(false);
            return;
        }

        // Assumes the info holds at least one entry with all seven keys present.
        txtName.text = member.JDMemberInfo[0]["name"].ToString();
        txtHospital.text = member.JDMemberInfo[0]["hospital"].ToString();
        txtDepartment.text = member.JDMemberInfo[0]["department"].ToString();
        txtTitle.text = member.JDMemberInfo[0]["title"].ToString();
        txtCompanyName.text = member.JDMemberInfo[0]["company_name"].ToString();
        txtPost.text = member.JDMemberInfo[0]["post"].ToString();
        txtPhone.text = member.JDMemberInfo[0]["phone"].ToString();
    }

    private void OnDisable()
    {
        Common.subMenuName = string.Empty;
        btnClose_Click();
    }

    IEnumerator SaveInfo(string url, string id, int type,string username, string name, string hospital, string company_name, string department, string title, string post, string phone)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "edit_member");
        form.AddField("id", id);
        form.AddField("type", type);
        form.AddField("user_name", username);
        form.AddField("name", name);
        form.AddField("hospital", hospital);
        form.AddField("company_name", company_name);
        form.AddField("department", department);
        form.AddField("title", title);
        form.AddField("post", post);
        form.AddField("phone", phone);
        WWW www = new WWW(url, form);
        yield return www;
        // A network error or a reply of "0" leaves the stored info and the open panel unchanged,
        // and no message is shown.
        if (string.IsNullOrEmpty(www.error) && !www.text.Equals("0"))
        {
            // The reply becomes the new shared info, so the next OnEnable of this or any other
            // panel reads the edited values.
            member.JDMemberInfo = JsonMapper.ToObject(www.text);
            this.gameObject.SetActive(false);
        }
    }

}
