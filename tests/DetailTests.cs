/*
 * Scenario tests for rooms, products, 3D models, the room web view, the back key and the mask.
 * Each test opens its own App with a fresh data folder and drives it with host commands such as
 * click, wait, page, drag, touch, pinch, slide, key and call. It then reads the scene through
 * App's static helpers. State set by a click, such as a favourite or a login, lasts for the rest
 * of that App. Later steps therefore depend on the steps before them.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App;

public class RoomTests
{
    /// <summary>
    /// The "&amp;2" suffix is swapped for "&amp;3" below to reach the next room in the same list.
    /// </summary>
    const string Room = UI + "Home/Scroll/Content/RoomContent/RoomList/item&2";

    [Fact]
    public void ARoomShowsItsPanoramaUntilThePageEndsIt()
    {
        using (var app = new App())
        {
            // The web view and orientation are read only after the 0.4 second wait.
            app.Do("click " + Room, "wait 0.4");
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            UniWebView view = Get<UniWebView>("roomWebView");
            // Logged out, collect is 0 and member_id is empty, so the URL ends with "member_id=".
            Assert.Equal(Common.serverURL + "UAssets/Panorama/room.html?id=2&collect=0&member_id=", view.Url);
            Assert.True(view.Shown);
            // Sending the page its gameOver scheme URL must close both the room panel and the web
            // view and restore portrait.
            app.Do("page roomWebView uniwebview://gameOver");
            Assert.Null(Active(UI + "RoomInfo"));
            Assert.Null(Active("roomWebView"));
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            // The close button must tear down the web view just as the page's gameOver does.
            app.Do("click " + Room, "wait 0.4", "click " + UI + "RoomInfo/btnClose");
            Assert.Null(Active(UI + "RoomInfo"));
            Assert.Null(Active("roomWebView"));
        }
    }

    [Fact]
    public void ARoomFavouriteAsksForLoginThenToggles()
    {
        using (var app = new App())
        {
            // Favouriting while logged out opens the login panel and closes the room and its web
            // view.
            app.Do("click " + Room, "wait 0.4", "click " + UI + "RoomInfo/btnCollect");
            Assert.NotNull(Active(Login + "btnLogin"));
            Assert.Null(Active(UI + "RoomInfo"));
            Assert.Null(Active("roomWebView"));
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            app.LogIn();
            app.Do("click " + UI + "Menu/btnHome", "click " + Room, "wait 0.4");
            // After logging in, the panorama URL carries the member's id.
            Assert.EndsWith("&member_id=1", Get<UniWebView>("roomWebView").Url);
            app.Do("click " + UI + "RoomInfo/btnCollect");
            // The sprite name shows the state: "selectCollect" when favourited, "collect" when
            // not.
            Assert.Equal("selectCollect", Sprite(UI + "RoomInfo/btnCollect"));

            // Each room opens with its own favourite state, in the icon and the panorama URL.
            app.Do("click " + UI + "RoomInfo/btnClose", "click " + Room.Replace("&2", "&3"), "wait 0.4");
            Assert.Equal("collect", Sprite(UI + "RoomInfo/btnCollect"));
            app.Do("click " + UI + "RoomInfo/btnClose", "click " + Room, "wait 0.4");
            // Room 2 was favourited above, so reopening it gives collect=1 in the URL and the
            // selected icon.
            Assert.Contains("&collect=1&", Get<UniWebView>("roomWebView").Url);
            Assert.Equal("selectCollect", Sprite(UI + "RoomInfo/btnCollect"));
            app.Do("click " + UI + "RoomInfo/btnCollect");
            Assert.Equal("collect", Sprite(UI + "RoomInfo/btnCollect"));
        }
    }
}

public class ProductTests
{
    /// <summary>
    /// Public so the model and back-key tests open the same product.
    /// </summary>
    public const string Product = UI + "Home/ProductTop/Content/item&3";
    const string Video = UI + "ProductInfo/Scroll/Content/VideoSmall/Video";

    [Fact]
    public void AProductShowsTitleModelVideoAndPicturesAndCloseCleansUp()
    {
        using (var app = new App())
        {
            app.Do("click " + Product);
            Assert.Equal("多参数监护仪", Text(UI + "ProductInfo/lblTitle"));
            Assert.NotNull(Active("Models/PatientMonitor/Model"));
            // Media is the first MediaPlayer in the scene, which the product panel creates.
            Assert.Equal(Common.serverURL + "UAssets/Video/pro3.mp4", Media.m_VideoPath);
            // Sprite names give the loaded pictures' pixel sizes as width x height.
            Assert.Equal("64x96", Sprite(UI + "ProductInfo/Scroll/Content/Explain"));
            Assert.Equal("64x128", Sprite(UI + "ProductInfo/Scroll/Content/Features"));
            Assert.Equal(4650, Get<RectTransform>(UI + "ProductInfo/Scroll/Content").sizeDelta.y);
            app.Do("click " + UI + "ProductInfo/btnClose");
            Assert.Null(Active(UI + "ProductInfo"));
            // Closing destroys the spawned model, leaving Models empty and no PatientMonitor
            // object anywhere.
            Assert.Equal(0, Active("Models").transform.childCount);
            Assert.Null(GameObject.Find("PatientMonitor"));
        }
    }

    [Fact]
    public void AProductFavouriteAsksForLoginThenToggles()
    {
        using (var app = new App())
        {
            app.Do("click " + Product, "click " + UI + "ProductInfo/btnCollect");
            Assert.NotNull(Active(Login + "btnLogin"));
            // Escape closes the login panel without logging in.
            app.Do("key Escape");
            Assert.Null(Active(Login + "btnLogin"));
            app.LogIn();
            app.Do("click " + UI + "Menu/btnHome", "click " + Product, "click " + UI + "ProductInfo/btnCollect");
            Assert.Equal("selectCollect", Sprite(UI + "ProductInfo/btnCollect"));
            // The favourite survives closing and reopening the product.
            app.Do("click " + UI + "ProductInfo/btnClose", "click " + Product);
            Assert.Equal("selectCollect", Sprite(UI + "ProductInfo/btnCollect"));
            app.Do("click " + UI + "ProductInfo/btnCollect");
            Assert.Equal("collect", Sprite(UI + "ProductInfo/btnCollect"));
        }
    }

    [Fact]
    public void TheModelGoesFullScreenAndBack()
    {
        using (var app = new App())
        {
            // Full screen deactivates the whole UI root, brings up the model's MaxCamera and
            // MaxUI, and stops the video.
            app.Do("click " + Product, "click " + UI + "ProductInfo/btnMax");
            Assert.Null(Active(UI));
            Assert.NotNull(Active("Models/PatientMonitor/MaxCamera"));
            Assert.NotNull(Active("Models/PatientMonitor/MaxUI"));
            Assert.False(Media.IsPlaying());
            // btnMin reverses each of these and returns to portrait.
            app.Do("click Models/PatientMonitor/MaxUI/btnMin");
            Assert.NotNull(Active(UI + "ProductInfo"));
            Assert.NotNull(Active("Models/PatientMonitor/MinCamera"));
            Assert.Null(Active("Models/PatientMonitor/MaxCamera"));
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        }
    }

    [Fact]
    public void TheVideoPlaysPausesSeeksAndSwitchesScreens()
    {
        using (var app = new App())
        {
            app.Do("click " + Product, "wait 1");
            // lblTime is h:m:s/h:m:s without zero padding, so 1:2:5 is a total of 3725 seconds.
            Assert.StartsWith("0:0:1/1:2:5", Text(Video + "/lblTime"));
            app.Do("click " + Video + "/btnPause", "wait 1");
            // Paused, the time stays the same across one second.
            Assert.Equal("0:0:1/1:2:5", Text(Video + "/lblTime"));
            Assert.NotNull(Active(Video + "/btnPlay"));
            app.Do("slide " + Video + "/Slider 0.5");
            // Sliding to 0.5 seeks to 3725 × 0.5 = 1862.5 s, shown as 0:31:2 (31 × 60 + 2 = 1862).
            Assert.Equal("0:31:2/1:2:5", Text(Video + "/lblTime"));
            // Going full screen turns to landscape and raises the mask. It also stretches the
            // full-screen video and hides the small player.
            app.Do("click " + Video + "/btnPlay", "click " + Video + "/btnMax");
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            Assert.NotNull(Active(UI + "Masker"));
            Assert.Equal(ScaleMode.StretchToFill, Get<DisplayUGUI>(UI + "VideoFull/Video")._scaleMode);
            Assert.Null(Active(Video));
            app.Do("wait 1");
            Assert.Null(Active(UI + "Masker"));
            // After the mask clears, playback carries on from the seek point.
            Assert.StartsWith("0:31:", Text(UI + "VideoFull/Video/lblTime"));
            app.Do("click " + UI + "VideoFull/Video/btnMin");
            Assert.Null(Active(UI + "VideoFull"));
            // Back in the small player the video is scaled to fit inside again.
            Assert.Equal(ScaleMode.FitInside, Get<DisplayUGUI>(Video)._scaleMode);
            app.Do("click " + UI + "ProductInfo/btnClose");
            Assert.Null(GameObject.Find("PatientMonitor"));

            // A shorter video after the long one: its total keeps no hours of the first.
            app.Do("click " + Product.Replace("&3", "&1"), "wait 1");
            // 0:1:30 is 90 seconds; the hour field must not keep the 1 from the previous video.
            Assert.Equal("0:0:1/0:1:30", Text(Video + "/lblTime"));
        }
    }
}

public class ModelTests
{
    [Fact]
    public void TheFullScreenCameraTurnsAndZoomsWithinItsLimits()
    {
        using (var app = new App())
        {
            // A 100 pixel horizontal drag must turn the full-screen camera's yaw to between 10 and
            // 80 degrees.
            app.Do("click " + ProductTests.Product, "click " + UI + "ProductInfo/btnMax", "drag 0 0 100 0");
            Transform camera = Active("Models/PatientMonitor/MaxCamera").transform;
            float turned = camera.localEulerAngles.y;
            Assert.InRange(turned, 10, 80);
            // An oversized drag is clamped: yaw and pitch both stop at 80.
            app.Do("drag 0 0 5000 5000", "wait 3");
            Assert.Equal(80, camera.localEulerAngles.y, 0.5);
            Assert.Equal(80, camera.localEulerAngles.x, 0.5);
            // Forty scroll steps one way clamp the camera at about 2 units from the model. Forty
            // the other way clamp it at about 10; the tolerance is 1.
            for (int i = 0; i < 40; i++) app.Do("scroll 1");
            app.Do("wait 3");
            Assert.Equal(2, Vector3.Distance(camera.position, Active("Models/PatientMonitor/Model").transform.position), 1);
            for (int i = 0; i < 40; i++) app.Do("scroll -1");
            app.Do("wait 3");
            Assert.Equal(10, Vector3.Distance(camera.position, Active("Models/PatientMonitor/Model").transform.position), 1);
        }
    }

    [Fact]
    public void OneFingerTurnsTheModelAndTwoScaleItWithinLimits()
    {
        using (var app = new App())
        {
            // A one-finger move of 100 pixels turns the model by -20 degrees, which Unity reports
            // as 340.
            app.Do("click " + ProductTests.Product, "touch 100 0");
            Transform model = Active("Models/PatientMonitor/Model").transform;
            Assert.Equal(340, model.localEulerAngles.y, 0.1);
            // The scale is held within limits: 0.9 after the first two pinches and 1.2 after the
            // third.
            app.Do("pinch 100 50");
            Assert.Equal(0.9f, model.localScale.x, 3);
            app.Do("pinch 100 400");
            Assert.Equal(0.9f, model.localScale.x, 3);
            app.Do("pinch 100 250");
            Assert.Equal(1.2f, model.localScale.x, 3);
        }
    }

    [Fact]
    public void TheSmallCameraTurnsAndADragReversesIt()
    {
        using (var app = new App())
        {
            app.Do("click " + ProductTests.Product);
            // The small camera turns by itself, so its yaw is above zero just after opening.
            ProductTurn turn = Get<ProductTurn>("Models/PatientMonitor/MinCamera");
            Assert.True(turn.transform.localEulerAngles.y > 0);
            // A right-to-left drag sets the speed to -20. Repeating it keeps -20 rather than
            // flipping, and a left-to-right drag gives +20.
            app.Do("drag 300 0 100 0");
            Assert.Equal(-20, turn.xSpeed);
            app.Do("drag 300 0 100 0");
            Assert.Equal(-20, turn.xSpeed);
            app.Do("drag 100 0 300 0");
            Assert.Equal(20, turn.xSpeed);
        }
    }
}

public class WebViewControllerTests
{
    /// <summary>
    /// The page address handed to the controller; the test expects the web view to load it
    /// unchanged.
    /// </summary>
    const string Page = "http://127.0.0.1/BelratroDevice3D/UAssets/Panorama/room.html?id=1";

    [Fact]
    public void APageProductLinkOpensThatProductAndCloseOnlyCloses()
    {
        using (var app = new App())
        {
            // The call command invokes the controller's load callbacks directly, with the page
            // address as the argument.
            app.Do("call " + UI + "RoomView/Controller WebViewController.OnLoaded " + Page, "call " + UI + "RoomView/Controller WebViewController.OnReLoaded");
            Assert.Equal(Page, Get<UniWebView>("UniWebViewRoom").Url);
            Assert.True(Get<UniWebView>("UniWebViewRoom").Shown);
            // A gameOver URL with pro_id opens that product and hides the web view.
            app.Do("page UniWebViewRoom uniwebview://gameOver?pro_id=2");
            Assert.Equal("LED无影灯", Text(UI + "ProductInfo/lblTitle"));
            Assert.False(Get<UniWebView>("UniWebViewRoom").Shown);
            // pro_id=close only hides the web view; no product panel opens.
            app.Do("click " + UI + "ProductInfo/btnClose", "call " + UI + "RoomView/Controller WebViewController.OnLoaded " + Page, "page UniWebViewRoom uniwebview://gameOver?pro_id=close");
            Assert.Null(Active(UI + "ProductInfo"));
            Assert.False(Get<UniWebView>("UniWebViewRoom").Shown);
        }
    }
}

public class BackKeyAndMaskTests
{
    [Fact]
    public void BackClosesTheOpenPanelElseWarnsAndASecondPressQuits()
    {
        using (var app = new App())
        {
            // With a panel open, Escape closes it and shows no tip.
            app.Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnLogin", "key Escape");
            Assert.Null(Active(Login + "btnLogin"));
            Assert.Equal("", Tip);
            app.Do("click " + UI + "Menu/btnHome", "click " + ProductTests.Product, "click " + UI + "ProductInfo/btnClose", "key Escape");
            // With nothing open, the first Escape only warns and does not quit.
            Assert.Equal("再按一次退出", Tip);
            Assert.False(Player.QuitRequested);
            // After 2.1 seconds the warning has lapsed, so this press warns again. A press one
            // second later falls inside the new window and quits.
            app.Do("wait 2.1", "key Escape");
            Assert.False(Player.QuitRequested);
            app.Do("wait 1", "key Escape");
            Assert.True(Player.QuitRequested);
        }
    }

    [Fact]
    public void TheMaskFadesInThenOutAndHides()
    {
        using (var app = new App())
        {
            // ShowMasker fades the mask in to full alpha by about 0.28 s. By about 0.68 s it has
            // faded out to zero and the object is deactivated.
            app.Do("call Manager Manager.ShowMasker");
            Image masker = Get<Image>(UI + "Masker");
            app.Do("wait 0.28");
            Assert.Equal(1, masker.color.a, 2);
            app.Do("wait 0.2");
            Assert.InRange(masker.color.a, 0.1f, 0.9f);
            app.Do("wait 0.2");
            Assert.Null(Active(UI + "Masker"));
            Assert.Equal(0, masker.color.a, 2);
        }
    }
}
