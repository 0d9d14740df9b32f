/*
 * Lets a UI button dial a phone: Start hooks the sibling Button's click to open a tel URL built
 * from PhoneNumber, which other scripts can set beforehand.
 */
using UnityEngine;
using UnityEngine.UI;

public class CallTel : MonoBehaviour
{
    private Button btnCall;

    private string phoneNumber = "4000000000";
    public string PhoneNumber
    {
        get { return phoneNumber; }
        set { phoneNumber = value; }
    }

    void Start()
    {
        btnCall = GetComponent<Button>();
        btnCall.onClick.AddListener(() => { btnCall_Click(); });
    }

    private void btnCall_Click()
    {
        Application.OpenURL("tel://" + PhoneNumber);
    }
}
