/*
 * Simulates a chat. Pressing btnEnter turns the input text into a user bubble, breaking the text
 * every singleLength characters, then adds a service reply bubble and scrolls to the newest one.
 * Update resizes the content every frame from its child count so the ScrollRect can reach every
 * bubble.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlChatRoom : MonoBehaviour
{
    public GameObject servicePrefab;
    public GameObject manPrefab;
    public GameObject contentParent;
    public InputField inputfield;
    public Button btnEnter;
    public ScrollRect scrollrect;
    /*************************************************************** 
     * 输入的文本长度
     ***************************************************************/
    private int length;
    /*************************************************************** 
     * 字符串集合，用于储存长度达到单行长度的文本
     ***************************************************************/
    private List<string> strs = new List<string>();
    /*************************************************************** 
     * 单行文本的长度
     ***************************************************************/
    private int singleLength = 20;
    void Start()
    {
        btnEnter.onClick.AddListener(OnEnterText);
    }

    /// <summary>
    /// Height is (children + 1) × 280 + 10, so three bubbles give 1130, one slot more than the
    /// bubbles fill.
    /// </summary>
    void Update()
    {
        /*************************************************************** 
         * 后面的280是对话框的高度，10是contentParent的起始高度
         ***************************************************************/
        contentParent.GetComponent<RectTransform>().sizeDelta = new Vector2(contentParent.GetComponent<RectTransform>().sizeDelta.x, (contentParent.transform.childCount + 1) * 280 + 10);
        
    }

    /*************************************************************** 
     * 发送文本消息后的具体流程
     * 记录了文本消息换行的生成
     ***************************************************************/
    public void OnEnterText()
    {
        // Empty input adds no bubbles.
        if (!(inputfield.text.Equals(string.Empty)))
        {
            GameObject man = Instantiate(manPrefab, contentParent.transform);
            length = inputfield.text.Length; 
            // Runs length / singleLength + 1 times: 45 characters give chunks at 0, 20 and 40, the
            // first two ending in a newline, and exactly 40 characters leave an empty last chunk.
            for (int i = 0; i <= length / singleLength; i++)
            {
                if (inputfield.text.Substring(i * singleLength).Length > singleLength)
                {
                    strs.Add(inputfield.text.Substring(i * singleLength, singleLength) + "\n");                   
                }
                else strs.Add(inputfield.text.Substring(i * singleLength));
            }
            foreach (string line in strs)
            {
                man.transform.Find("ImgContent/Text").GetComponent<Text>().text += line;
            }
            // Cleared so the next message does not repeat these lines.
            strs.Clear();
            inputfield.text = string.Empty;
            Debug.Log(man.transform.Find("ImgContent/Text").GetComponent<RectTransform>().rect.width);
            float textWidth = man.transform.Find("ImgContent/Text").GetComponent<Text>().preferredWidth;
            // Once the text is as wide as the bubble, its width stops following the text and only
            // its height grows to fit the wrapped lines.
            if (textWidth >= man.GetComponent<RectTransform>().rect.width)
            {
                man.transform.Find("ImgContent/Text").GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                man.transform.Find("ImgContent/Text").GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            }
            /*************************************************************** 
            * 生成模拟客户服务文本对话框
            ***************************************************************/
            Instantiate(servicePrefab, contentParent.transform);
            // On a vertical scrollbar running from bottom to top, 0 is the bottom, where the
            // newest bubbles are.
            scrollrect.verticalScrollbar.value = 0;
        }     
    }
}
