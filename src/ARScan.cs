/*
 * Closes the scan panel and restores the home view; Common.subMenuName holds "ScanPanel" only
 * while the panel is enabled.
 */
using BarcodeScanner;
using BarcodeScanner.Scanner;
using BarcodeScannerCustom.Scanner;
using Wizcorp.Utils.Logger;
using Vuforia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ARScan : MonoBehaviour
{
	public Button btnClose;
	public GameObject goBottom;
	public GameObject goHome;

	private void Start()
	{
		btnClose.onClick.AddListener(() => { btnClose_Click(); });
	}
	private void OnEnable()
	{
		Common.subMenuName = "ScanPanel";
	}

	private void OnDisable()
	{
		Common.subMenuName = string.Empty;
		// Runs the restore steps even when the panel is hidden from elsewhere, so the home page
		// and bottom bar come back either way.
		btnClose_Click();
	}

	private void btnClose_Click()
	{
		if (Common.isPhone)
		{
			Screen.orientation = ScreenOrientation.Portrait;
		}
		goBottom.SetActive(true);
		goHome.SetActive(true);
		gameObject.SetActive(false);
	}
}
