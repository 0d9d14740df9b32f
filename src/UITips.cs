/*
 * Shows a short tip: the box grows to the text width plus 100, then HideTips scales it to zero
 * after 2 seconds. Calls made while a hide is pending are dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITips : MonoBehaviour
{
    public Text lblMessage;
    private RectTransform rtf;

    private void Start()
    {
        rtf = GetComponent<RectTransform>();
    }

    public void ShowTips(string message)
    {
        if (IsInvoking("HideTips"))
            return;

        lblMessage.text = message;
        transform.localScale = Vector3.one;
        rtf.sizeDelta = new Vector2(lblMessage.preferredWidth + 100, rtf.sizeDelta.y);
        Invoke("HideTips", 2);
    }

    private void HideTips()
    {
        lblMessage.text = string.Empty;
        transform.localScale = Vector3.zero;
    }
}
