/*
 * Switches between the full product list and the product-type list, showing one panel, hiding the
 * other and refetching the shown list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductType : MonoBehaviour {
    public Button btnProAll, btnProductType;
    public ItemListContent proItemList, proTypeItemList;
    public GameObject proType, proContent;

    private void Start()
    {
        btnProAll.onClick.AddListener(() => {
            btnProAll_Click();
        });
        btnProductType.onClick.AddListener(() => {
            btnProductType_Click();
        });
    }

    private void btnProAll_Click()
    {
        proType.SetActive(false);
        proContent.SetActive(true);
        // Empty name and value clear any stored filter, so the unfiltered list is requested.
        proItemList.GetItemListParam(string.Empty, string.Empty);
    }

    private void btnProductType_Click()
    {
        proContent.SetActive(false);
        proType.SetActive(true);
        proTypeItemList.GetItemListParam(string.Empty, string.Empty);
    }
}
