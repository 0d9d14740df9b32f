/*
 * Switches the product view between three layouts by toggling UI roots and two cameras. The
 * minimise button returns to the small view with the 2D UI and forces portrait on phones.
 * ShowMaxModel shows the large view with its UI and background, and ShowModelAR uses the large
 * camera with every UI root hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowProduct : MonoBehaviour
{
    public Button btnMin;
    public GameObject maxCamera;
    public GameObject minCamera;
    public GameObject goUIBG;
    public GameObject goMaxUI;
    private GameObject goMinUI;
    void Start()
    {
        // GameObject.Find only finds active objects, so UI/UI2D must be active when Start runs.
        goMinUI = GameObject.Find("UI/UI2D");
        btnMin.onClick.AddListener(()=> { btnMin_Click(); });
    }
	
    private void btnMin_Click()
    {
        goUIBG.SetActive(false);
        goMaxUI.SetActive(false);
        goMinUI.SetActive(true);
        maxCamera.SetActive(false);
        minCamera.SetActive(true);
        if (Common.isPhone)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
    }

    /// <summary>
    /// Leaves the screen orientation as it is.
    /// </summary>
    public void ShowMaxModel()
    {
        goUIBG.SetActive(true);
        goMaxUI.SetActive(true);
        goMinUI.SetActive(false);
        maxCamera.SetActive(true);
        minCamera.SetActive(false);
    }

    public void ShowModelAR()
    {
        goUIBG.SetActive(false);
        goMaxUI.SetActive(false);
        goMinUI.SetActive(false);
        maxCamera.SetActive(true);
        minCamera.SetActive(false);
    }
}
