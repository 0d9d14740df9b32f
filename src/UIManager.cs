/*
 * Runs a tab menu in which btnMenu and goMenuPanel are paired by index. Start wires each button to
 * btnMenu_Click, and ChangeMenu selects a tab by index. Either way, the chosen button gets the
 * "images/<name>Select" sprite and the highlight colour, and its panel is shown. Every other
 * button gets "images/<name>" and the grey colour, and its panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
    public Button[] btnMenu;
    public GameObject[] goMenuPanel;
    private Color colSelect;
    private Color col;

	// Use this for initialization
	void Start () {
        colSelect = new Color(0.133366f, 0.764151f, 0.7450346f);
        col = new Color(0.196f, 0.196f, 0.196f);

        if (btnMenu != null)
        {
            for (int i = 0; i < btnMenu.Length; i++)
            {
                // A fresh local on each pass gives every listener its own button; capturing the
                // shared loop variable would point all of them at the end.
                Button btn = btnMenu[i];
                btn.onClick.AddListener(delegate () {
                    btnMenu_Click(btn.transform);
                });
            }
        }
	}

    /// <summary>
    /// 菜单单选
    /// </summary>
    void btnMenu_Click(Transform button)
    {
        for (int i = 0; i < btnMenu.Length; i++)
        {
            // Buttons are matched by name, so names must be unique; buttons sharing a name would
            // all count as selected.
            if (!btnMenu[i].name.Equals(button.name))
            {
                goMenuPanel[i].SetActive(false);
            }
        }
        for (int i = 0; i < btnMenu.Length; i++)
        {
            if (btnMenu[i].name.Equals(button.name))
            {
                button.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("images/" + button.name + "Select");
                button.Find("Text").GetComponent<Text>().color = colSelect;
                goMenuPanel[i].SetActive(true);
            }
            else
            {
                btnMenu[i].transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("images/" + btnMenu[i].name);
                btnMenu[i].transform.Find("Text").GetComponent<Text>().color = col;
                goMenuPanel[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 菜单转向
    /// </summary>
    public void ChangeMenu(int index)
    {
        // index must lie within btnMenu, and goMenuPanel must have at least as many entries as
        // btnMenu.
        for (int i = 0; i < btnMenu.Length; i++)
        {
            if (btnMenu[i].name.Equals(btnMenu[index].name))
            {
                btnMenu[index].transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("images/" + btnMenu[index].name + "Select");
                btnMenu[index].transform.Find("Text").GetComponent<Text>().color = colSelect;
                goMenuPanel[i].SetActive(true);
            }
            else
            {
                btnMenu[i].transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("images/" + btnMenu[i].name);
                btnMenu[i].transform.Find("Text").GetComponent<Text>().color = col;
                goMenuPanel[i].SetActive(false);
            }
        }
    }
}
