/*
 * Displays either the user agreement or the privacy policy text in one scrolling panel with a
 * matching title.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserAgreement : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Button btnClose;
    public Text lblTitle;
    public Text lblUserAgreementContent;
    public Text lblPrivacyPolicy;

    void Start()
    {
        btnClose.onClick.AddListener(() => { btnClose_Click(); });
    }

    void btnClose_Click()
    {
        // Both texts are hidden on close, so the next ShowContent activates only the one it
        // chooses.
        gameObject.SetActive(false);
        lblUserAgreementContent.gameObject.SetActive(false);
        lblPrivacyPolicy.gameObject.SetActive(false);
    }

    public void ShowContent(int type)
    {
        // 1 selects the agreement; any other value shows the privacy policy.
        if (type == 1)
        {
            // The scroll view is pointed at the visible text so scrolling moves that text.
            scrollRect.content = lblUserAgreementContent.rectTransform;
            lblTitle.text = "用户协议";
            lblPrivacyPolicy.gameObject.SetActive(false);
            lblUserAgreementContent.gameObject.SetActive(true);
        }
        else
        {
            scrollRect.content = lblPrivacyPolicy.rectTransform;
            lblTitle.text = "隐式政策";
            lblUserAgreementContent.gameObject.SetActive(false);
            lblPrivacyPolicy.gameObject.SetActive(true);
        }
    }

}
