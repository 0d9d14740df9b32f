/*
 * Checks the customer-service chat, the chat room and the hotline and web-site buttons by sending
 * text commands to a fresh `App` and reading the content under each panel's scroll view. A line in
 * the output of `Do` shows which URL was opened for a dial or a link.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static App;

public class ServiceTests
{
    /// <summary>
    /// Path prefix shared by every panel lookup in these tests.
    /// </summary>
    const string Service = UI + "ServicePanel/";

    [Fact]
    public void TheReplyCarriesTheCallersCityHotlineAndCallsIt()
    {
        using (var app = new App())
        {
            app.Do("click " + UI + "Menu/btnService");
            // The first reply bubble is a clone of the service prefab, and its call button holds
            // the city hotline as coloured rich text.
            string reply = Service + "Scroll/Content/ServiceInfo(Clone)/ImgContent/btnCall";
            Assert.Contains("<color=#FFC714>010-6530-8888 </color>", Text(reply + "/Text"));
            Assert.Contains("Application.OpenURL: tel://010-6530-8888", app.Do("click " + reply));
        }
    }

    [Fact]
    public void ASentMessageGetsABubbleAndAReplyAndClosingGoesHome()
    {
        using (var app = new App())
        {
            app.Do("click " + UI + "Menu/btnService", "click " + Service + "btnSend");
            // Sending with an empty field adds nothing, so only the opening reply is present.
            Assert.Equal(1, Active(Service + "Scroll/Content").transform.childCount);
            app.Do("type " + Service + "txtSend 有现货吗", "click " + Service + "btnSend");
            Transform content = Active(Service + "Scroll/Content").transform;
            // A typed message adds a customer bubble followed by a service reply, and the input
            // field is then cleared.
            Assert.Equal(new[] { "ServiceInfo(Clone)", "CustomerInfo(Clone)", "ServiceInfo(Clone)" }, content.Cast<Transform>().Select(t => t.name));
            Assert.Equal("有现货吗", Text(Service + "Scroll/Content/CustomerInfo(Clone)/ImgContent/lblSend"));
            Assert.Equal("", Get<UnityEngine.UI.InputField>(Service + "txtSend").text);
            app.Do("click " + Service + "btnClose");
            Assert.Null(Active(UI + "ServicePanel"));
            Assert.NotNull(Active(UI + "Home"));
            // Closing the service panel returns to the home screen and marks the home menu button
            // as selected.
            Assert.Equal("btnHomeSelect", Sprite(UI + "Menu/btnHome/Image"));
        }
    }

    [Fact]
    public void TheChatCutsMessagesIntoLinesOfTwentyAndGrowsItsContent()
    {
        using (var app = new App())
        {
            const string chat = Service + "ChatRoom/";
            // The message is 43 characters long, 4 × 10 plus "abc", so it breaks into lines of 20,
            // 20 and 3.
            string message = string.Concat(Enumerable.Repeat("一二三四五六七八九十", 4)) + "abc";
            app.Do("click " + UI + "Menu/btnService", "click " + chat + "btnEnter");
            Assert.Equal(0, Active(chat + "Scroll/Content").transform.childCount);
            app.Do("type " + chat + "txtChat " + message, "click " + chat + "btnEnter");
            string bubble = chat + "Scroll/Content/ChatMan(Clone)/ImgContent/Text";
            Assert.Equal(message.Substring(0, 20) + "\n" + message.Substring(20, 20) + "\nabc", Text(bubble));
            // Only a message that needs line breaks gets a preferred-size vertical fit; the
            // one-character message later stays unconstrained.
            Assert.Equal(UnityEngine.UI.ContentSizeFitter.FitMode.PreferredSize, Get<UnityEngine.UI.ContentSizeFitter>(bubble).verticalFit);
            // With three lines, the content height is 3 × 280 + 10 = 850.
            Assert.Equal((2 + 1) * 280 + 10, Get<RectTransform>(chat + "Scroll/Content").sizeDelta.y);
            app.Do("type " + chat + "txtChat 好", "click " + chat + "btnEnter");
            Transform second = Active(chat + "Scroll/Content").transform.GetChild(2);
            Assert.Equal("好", second.Find("ImgContent/Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(UnityEngine.UI.ContentSizeFitter.FitMode.Unconstrained, second.Find("ImgContent/Text").GetComponent<UnityEngine.UI.ContentSizeFitter>().verticalFit);
        }
    }

    [Fact]
    public void TheHotlineButtonDialsAndTheWebSiteOpensInTheWebView()
    {
        using (var app = new App())
        {
            Assert.Contains("Application.OpenURL: tel://400-00000000", app.Do("click " + UI + "Home/btnTel"));
            // The 0.4-second wait gives the web view time to take its URL before it is read.
            app.Do("click " + UI + "Menu/btnWebSite", "wait 0.4");
            Assert.Equal("http://www.belratro.example/", Get<UniWebView>("WebSite").Url);
            app.Do("click " + UI + "Menu/btnHome");
            // Leaving for home hides the web view object.
            Assert.Null(Active("WebSite"));
        }
    }
}
