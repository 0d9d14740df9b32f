/*
 * Passes a tel: URL for the fixed number to Application.OpenURL when the Button on this object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenTel : MonoBehaviour
{
    private Button btn;
    private string telNumber = "400-00000000";
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OpenCall);
    }

    private void OpenCall()
    {
        Application.OpenURL("tel://" + telNumber);
    }
}
