/*
 * Drives the app through its login and member screens by sending text commands (click, type,
 * toggle, wait, save) to a fresh `App`, then reads the UI back through the statically imported
 * helpers. `Active` gives null for a hidden object, which is how the tests check that a panel is
 * closed or a button is gone. `Do` returns the output of the commands it ran, so tests can fish an
 * SMS code or a URL out of it. Each test disposes its `App` at the end. The member tests also
 * check what is stored on disk, through `member.txt` and a data directory that two app runs can
 * share.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.Common;
using static App;

public class LoginTests
{
    [Fact]
    public void TheTestAccountLogsInAndTheNameShows()
    {
        using (var app = new App())
        {
            // `LogIn` signs in the test account; the checks below show the login button gone, the
            // phone number as the title, the logout button present and the same number written to
            // `member.txt`.
            app.LogIn();
            Assert.Null(Active(Login + "btnLogin"));
            Assert.Equal("13800000000", Text(UI + "Mine/lblTitle"));
            Assert.NotNull(Active(UI + "Mine/btnCancel"));
            Assert.Equal("13800000000", Common.ReadFileString("member.txt"));
        }
    }

    [Fact]
    public void LoginTipsForTheAgreementTheEmptyFieldsAndAWrongCode()
    {
        using (var app = new App())
        {
            // Clicking login before ticking the agreement box must only raise a tip, and so must
            // the WeChat button on the next step.
            app.Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnLogin", "click " + Login + "btnLogin");
            Assert.Equal("请先勾选页面下方的“同意《用户协议》和《隐私政策》”", Tip);
            // Each later action is preceded by a 2.1-second wait, which keeps the tips of
            // successive steps apart.
            app.Do("wait 2.1", "click " + Login + "btnWXLogin");
            Assert.Equal("请先勾选页面下方的“同意《用户协议》和《隐私政策》”", Tip);
            // The tips follow the order of the checks: the agreement box first, then an empty
            // phone field, then an empty code, then a code that does not match.
            app.Do("wait 2.1", "toggle " + Login + "cbUserSelect on", "click " + Login + "btnLogin");
            Assert.Equal("请输入手机号码", Tip);
            app.Do("wait 2.1", "type " + Login + "txtUserName 13912345678", "click " + Login + "btnLogin");
            Assert.Equal("请输入验证码", Tip);
            app.Do("wait 2.1", "type " + Login + "txtCode 12345", "click " + Login + "btnLogin");
            Assert.Equal("验证失败！", Tip);
            // A failed code leaves the login page open.
            Assert.NotNull(Active(Login + "btnLogin"));
        }
    }

    [Fact]
    public void AnSmsCodeCountsDownAndLogsInWhenItMatches()
    {
        using (var app = new App())
        {
            app.Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnLogin", "toggle " + Login + "cbUserSelect on", "type " + Login + "txtUserName 13912345678");
            // The SMS code is only visible in the text that `Do` returns for the click; the regex
            // takes the six digits after the number.
            string sms = app.Do("click " + Login + "btnGetCode");
            // If the pattern does not match, `Groups[1].Value` is empty and the login at the end
            // is attempted with an empty code.
            string code = Regex.Match(sms, @"13912345678: (\d{6})").Groups[1].Value;
            Assert.False(Get<Button>(Login + "btnGetCode").interactable);
            app.Do("wait 1");
            // One second after the request the label reads 30 seconds, and after 29 more seconds
            // (30 in all) it is back to its idle text and the button can be pressed again.
            Assert.Equal("（30）秒后重新发送验证码", Text(Login + "btnGetCode/lblCodeInfo"));
            app.Do("wait 29");
            Assert.Equal("获取验证码", Text(Login + "btnGetCode/lblCodeInfo"));
            Assert.True(Get<Button>(Login + "btnGetCode").interactable);
            app.Do("type " + Login + "txtCode " + code, "click " + Login + "btnLogin");
            Assert.Equal("13912345678", Text(UI + "Mine/lblTitle"));
        }
    }

    [Fact]
    public void WeChatAndQqSignInWithTheirAccountAndHeadPicture()
    {
        using (var app = new App())
        {
            app.Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnLogin", "toggle " + Login + "cbUserSelect on", "click " + Login + "btnWXLogin");
            Assert.Equal("微信用户", Text(UI + "Mine/lblTitle"));
            // The head image is checked by its sprite name; "32x32" stands apart from "head", the
            // sprite a logged-out member shows.
            Assert.Equal("32x32", Sprite(UI + "Mine/imgHead"));
            Assert.Equal("wx_7d1c2e", Common.ReadFileString("member.txt"));
            // From a WeChat session, the login button leads straight to the login page again, and
            // QQ login replaces the account without a logout in between.
            app.Do("click " + UI + "Mine/btnLogin", "click " + Login + "btnQQLogin");
            Assert.Equal("QQ用户", Text(UI + "Mine/lblTitle"));
        }
    }

    [Fact]
    public void TheAgreementAndPrivacyPagesOpenAndClose()
    {
        using (var app = new App())
        {
            // Both the agreement and the privacy policy are shown in this one page, which swaps
            // its title and its scroll content.
            const string page = UI + "MemberPanel/UserAgreement";
            app.Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnLogin", "click " + Login + "btnUserAgreement");
            Assert.Equal("用户协议", Text(page + "/lblTitle"));
            Assert.NotNull(Active(page + "/Scroll/Content/lblUserAgreementContent"));
            app.Do("click " + Login + "btnPrivacyPolicy");
            Assert.Equal("隐式政策", Text(page + "/lblTitle"));
            Assert.Null(Active(page + "/Scroll/Content/lblUserAgreementContent"));
            // Switching to the privacy policy hides the agreement label and points the
            // `ScrollRect` at the policy label.
            Assert.Equal("lblPrivacyPolicy", Get<ScrollRect>(page + "/Scroll").content.name);
            app.Do("click " + page + "/btnClose");
            Assert.Null(Active(page));
        }
    }
}

public class MemberTests
{
    [Fact]
    public void ALoginIsRememberedOnTheNextStartAndLogoutForgetsIt()
    {
        // Both app runs get the same data directory, so the second run starts with whatever the
        // first one saved.
        string dir = NewDataDir();
        using (var app = new App("--data", dir))
        {
            app.Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnLogin", "toggle " + Login + "cbUserSelect on", "click " + Login + "btnWXLogin");
        }
        using (var app = new App("--data", dir))
        {
            app.Do("click " + UI + "Menu/btnMine");
            Assert.Equal("微信用户", Text(UI + "Mine/lblTitle"));
            Assert.Equal("32x32", Sprite(UI + "Mine/imgHead"));
            // Closing the confirm panel must leave the member logged in; only confirming logs out.
            app.Do("click " + UI + "Mine/btnCancel", "click " + UI + "MemberPanel/CancelPanel/btnClose");
            Assert.NotNull(Active(UI + "Mine/btnCancel"));
            app.Do("click " + UI + "Mine/btnCancel", "click " + UI + "MemberPanel/CancelPanel/btnConfirm");
            // Logout puts back the default title and head sprite, hides the logout button and
            // empties `member.txt` rather than deleting it.
            Assert.Equal("登录", Text(UI + "Mine/lblTitle"));
            Assert.Equal("head", Sprite(UI + "Mine/imgHead"));
            Assert.Null(Active(UI + "Mine/btnCancel"));
            Assert.Equal("", Common.ReadFileString("member.txt"));
        }
    }

    [Fact]
    public void MinePanelsAskForLoginFirstThenOpen()
    {
        using (var app = new App())
        {
            // The two arrays are parallel: the button at index i opens the panel at the same
            // index, and the loops run over all four pairs.
            string[] buttons = { "btnCollect", "btnMemberInfo", "btnQRCode", "btnRequirement" };
            string[] panels = { "CollectPanel", "MemberInfoPanel", "CodePanel", "RequirementsPanel" };
            app.Do("click " + UI + "Menu/btnMine");
            for (int i = 0; i < 4; i++)
            {
                app.Do("click " + UI + "Mine/" + buttons[i]);
                // While logged out, each button opens the login page instead of its panel, and
                // that page is closed before the next button is tried.
                Assert.NotNull(Active(Login + "btnLogin"));
                Assert.Null(Active(UI + "MemberPanel/" + panels[i]));
                app.Do("click " + Login + "btnClose");
            }
            app.LogIn();
            for (int i = 0; i < 4; i++)
            {
                app.Do("click " + UI + "Mine/" + buttons[i]);
                // Once logged in, `Common.subMenuName` holds the name of the panel the button
                // opened.
                Assert.Equal(panels[i], Common.subMenuName);
                app.Do("click " + UI + "MemberPanel/" + panels[i] + "/btnClose");
                Assert.Null(Active(UI + "MemberPanel/" + panels[i]));
            }
        }
    }

    [Fact]
    public void TheProfileShowsTheMemberAndIsSaved()
    {
        using (var app = new App())
        {
            const string edit = UI + "MemberPanel/MemberInfoPanel/";
            app.LogIn();
            // The distributor choice swaps the hospital field for a company field.
            app.Do("click " + UI + "Mine/btnMemberInfo", "click " + edit + "btnDistributor");
            Assert.Null(Active(edit + "txtHospital"));
            Assert.NotNull(Active(edit + "txtCompanyName"));
            // Before anything is saved, the name field is filled in with the account's phone
            // number.
            Assert.Equal("13800000000", Get<InputField>(edit + "txtName").text);
            app.Do("type " + edit + "txtName 王经理", "type " + edit + "txtCompanyName 康达医疗", "click " + edit + "btnSave");
            // Saving closes the panel; reopening it shows that the typed name and company were
            // kept.
            Assert.Null(Active(edit + "btnSave"));
            app.Do("click " + UI + "Mine/btnMemberInfo");
            Assert.Equal("王经理", Get<InputField>(edit + "txtName").text);
            Assert.Equal("康达医疗", Get<InputField>(edit + "txtCompanyName").text);
            // The hospital choice shows the hospital field again and hides the post field.
            app.Do("click " + edit + "btnHospital");
            Assert.NotNull(Active(edit + "txtHospital"));
            Assert.Null(Active(edit + "txtPost"));
        }
    }

    [Fact]
    public void RequirementsAreSavedAndAnEmptyOneKeepsThePanelOpen()
    {
        using (var app = new App())
        {
            const string req = UI + "MemberPanel/RequirementsPanel/";
            app.LogIn();
            // Saving with nothing typed leaves the panel open, while saving a functional
            // requirement closes it.
            app.Do("click " + UI + "Mine/btnRequirement", "click " + req + "btnSave");
            Assert.NotNull(Active(req + "btnSave"));
            app.Do("type " + req + "txtFunctional 手术床需要电动升降", "click " + req + "btnSave");
            Assert.Null(Active(req + "btnSave"));
        }
    }

    [Fact]
    public void FavouritesListTheMembersRoomsAndProductsAndOpenThem()
    {
        using (var app = new App())
        {
            const string collect = UI + "MemberPanel/CollectPanel/";
            app.LogIn();
            // One product is added to the favourites from its info page, so the product tab has
            // exactly one known item while the room tab stays empty.
            app.Do("click " + UI + "Menu/btnHome", "click " + ProductTests.Product, "click " + UI + "ProductInfo/btnCollect", "click " + UI + "ProductInfo/btnClose");
            app.Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnCollect");
            Assert.Equal(0, Active(collect + "Scroll/Content").transform.childCount);
            // The image under a tab button is shown only for the selected tab, and rooms are
            // selected when the panel opens.
            Assert.NotNull(Active(collect + "btnRoom/Image"));
            app.Do("click " + collect + "btnProduct");
            Assert.Null(Active(collect + "btnRoom/Image"));
            Assert.Equal("多参数监护仪", Text(collect + "Scroll/Content/item&3/Title"));
            // With one product listed, the content height is 530.
            Assert.Equal(530, Get<RectTransform>(collect + "Scroll/Content").sizeDelta.y);
            // Two taps in one frame: only the last tab's list shows.
            Get<Button>(collect + "btnProduct").onClick.Invoke();
            // Both clicks are invoked directly, in the same frame, and the one-second wait lets
            // the lists settle before the count is read; the room list that was asked for last
            // must be the one showing, with no children.
            Get<Button>(collect + "btnRoom").onClick.Invoke();
            app.Do("wait 1");
            Assert.Equal(0, Active(collect + "Scroll/Content").transform.childCount);
            app.Do("click " + collect + "btnProduct");
            // Clicking a listed favourite opens that product's info page.
            app.Do("click " + collect + "Scroll/Content/item&3");
            Assert.Equal("多参数监护仪", Text(UI + "ProductInfo/lblTitle"));
        }
    }

    [Fact]
    public void TheQrCardReadsBackAsTheSiteAndNamesTheMember()
    {
        using (var app = new App())
        {
            app.LogIn();
            string file = Path.Combine(app.DataDir, "qr.png");
            // The `save` command writes the QR image to a PNG in the app's data directory so the
            // card can be decoded from the file.
            app.Do("click " + UI + "Mine/btnQRCode", "save " + UI + "MemberPanel/CodePanel/riCode " + file);
            Assert.Equal("13800000000", Text(UI + "MemberPanel/CodePanel/lblTitle"));
            var card = new Texture2D(1, 1);
            // `LoadImage` resizes the 1x1 texture to the size of the PNG.
            card.LoadImage(File.ReadAllBytes(file));
            var gray = new byte[card.width * card.height];
            for (int y = 0; y < card.height; y++)
                for (int x = 0; x < card.width; x++)
                {
                    Color32 c = card.GetPixel(x, y);
                    // A scanner reads a module as dark only below mid grey.
                    gray[(card.height - 1 - y) * card.width + x] = (byte)((c.r + 2 * c.g + c.b) / 4 < 128 ? 0 : 255);
                }
            // `Gray8` takes one byte per pixel, which matches the buffer of width × height bytes.
            var source = new RGBLuminanceSource(gray, card.width, card.height, RGBLuminanceSource.BitmapFormat.Gray8);
            var bitmap = new BinaryBitmap(new GlobalHistogramBinarizer(source));
            // If no code is found, `decode` returns null and reading `.Text` fails the test.
            Assert.Equal("http://www.vendor.example", new ZXing.QrCode.QRCodeReader().decode(bitmap).Text);
        }
    }
}
