/*
 * Tests start-up, the bottom menu, the home tabs, grid lists and cached item icons, each in a
 * fresh App. The start tests vary --version, --data and --platform to steer the version check.
 * They then look for the main scene's Manager object or for the downloaded installer. The other
 * tests click through panels and read names, sprites, sizes and scroll positions back from the
 * scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App;

public class StartTests
{
    [Fact]
    public void TheSameVersionOpensTheMainScene()
    {
        using (var app = new App())
        {
            Assert.NotNull(Active("Manager"));
            // RoomTop holds three entries once the main scene has loaded.
            Assert.Equal(3, Active(UI + "Home/RoomTop/Content").transform.childCount);
        }
    }

    [Fact]
    public void ANewerVersionIsDownloadedSavedAndHandedToTheInstaller()
    {
        string dir = NewDataDir();
        // Version 1.0.0 is older than the served one, so start-up downloads the newer apk instead
        // of opening the main scene.
        using (var app = new App("--data", dir, "--version", "1.0.0"))
        {
            string apk = Path.Combine(dir, "Belratro", "Belratro_1.0.1.apk");
            Assert.Null(Active("Manager"));
            Assert.Equal("100%", Text("Canvas/lblProcessText"));
            // The saved apk must match the served file byte for byte, and start-up output must
            // show it passed to installAPK.
            Assert.Equal(File.ReadAllBytes("files/UAssets/Update/Belratro_1.0.1.apk"), File.ReadAllBytes(apk));
            Assert.Contains("installAPK(" + apk + ")", app.StartOutput, System.StringComparison.Ordinal);
        }
    }

    [Fact]
    public void OtherPlatformsOpenTheMainSceneWithoutAskingTheVersion()
    {
        // On WindowsPlayer the version check is skipped, so even version 0.1 reaches the main
        // scene.
        using (var app = new App("--platform", "WindowsPlayer", "--version", "0.1"))
        {
            Assert.NotNull(Active("Manager"));
        }
    }
}

public class MenuAndHomeTests
{
    [Fact]
    public void AMenuButtonShowsItsPanelSpriteAndColour()
    {
        using (var app = new App())
        {
            app.Do("click " + UI + "Menu/btnMine");
            Assert.NotNull(Active(UI + "Mine"));
            Assert.Null(Active(UI + "Home"));
            // The chosen button gets its "Select" sprite and the others keep their plain one.
            Assert.Equal("btnMineSelect", Sprite(UI + "Menu/btnMine/Image"));
            Assert.Equal("btnHome", Sprite(UI + "Menu/btnHome/Image"));
            Assert.Equal(0.764151f, Get<Text>(UI + "Menu/btnMine/Text").color.g);

            // Leaving the service panel by another menu button: its OnDisable goes back to Home first.
            app.Do("click " + UI + "Menu/btnService", "click " + UI + "Menu/btnProductType");
            Assert.NotNull(Active(UI + "ProductType"));
            Assert.Null(Active(UI + "Home"));
            Assert.Equal("btnHome", Sprite(UI + "Menu/btnHome/Image"));
        }
    }

    [Fact]
    public void TabsSwitchListAndUnderlineAndScrollToTheTop()
    {
        using (var app = new App())
        {
            // The scrollbar is first moved to 0. Switching tabs must set it back to 1, the top.
            app.Do("wait 0.2", "slide " + UI + "Home/Scroll/Scrollbar 0", "click " + UI + "Home/btnProduct");
            Assert.NotNull(Active(UI + "Home/Scroll/Content/ProductContent/ProductList/item&4"));
            Assert.Null(Active(UI + "Home/Scroll/Content/RoomContent"));
            Assert.NotNull(Active(UI + "Home/btnProduct/Line"));
            Assert.Null(Active(UI + "Home/btnRoom/Line"));
            Assert.Equal("ProductContent", Get<ScrollRect>(UI + "Home/Scroll").content.name);
            Assert.Equal(1, Get<Scrollbar>(UI + "Home/Scroll/Scrollbar").value);
        }
    }

    [Fact]
    public void TheScanPanelHidesHomeAndMenuUntilItCloses()
    {
        using (var app = new App())
        {
            app.Do("click " + UI + "Home/btnScan");
            Assert.NotNull(Active(UI + "ScanPanel"));
            Assert.Null(Active(UI + "Home"));
            Assert.Null(Active(UI + "Menu"));
            app.Do("click " + UI + "ScanPanel/btnClose");
            Assert.Null(Active(UI + "ScanPanel"));
            Assert.NotNull(Active(UI + "Home"));
            Assert.NotNull(Active(UI + "Menu"));
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        }
    }
}

public class ListTests
{
    [Fact]
    public void GridsFillRowsOfThreeAndSizeTheirPanels()
    {
        using (var app = new App())
        {
            RectTransform rooms = Get<RectTransform>(UI + "Home/Scroll/Content/RoomContent/RoomList");
            Assert.Equal(3, rooms.childCount);
            Assert.Equal(350, Get<GridLayoutGroup>(UI + "Home/Scroll/Content/RoomContent/RoomList").cellSize.x);
            // Rows hold three items, each 352 high, plus 20. Three rooms make one row, 1 × 352 +
            // 20 = 372, and the parent panel adds 450 to that.
            Assert.Equal(1 * 352 + 20, rooms.sizeDelta.y);
            Assert.Equal(rooms.sizeDelta.y + 450, ((RectTransform)rooms.parent).sizeDelta.y);
            Assert.True(Get<Image>(UI + "Home/Scroll/Content/RoomContent/RoomListBG").enabled);
            app.Do("click " + UI + "Home/btnProduct");
            Transform products = Active(UI + "Home/Scroll/Content/ProductContent/ProductList").transform;
            Assert.Equal(6, products.childCount);
            // Two of the six product cells have their buttons disabled.
            Assert.Equal(2, products.Cast<Transform>().Count(t => !t.GetComponent<Button>().enabled));
            // Six products fill two rows: 2 × 352 + 20 = 724.
            Assert.Equal(2 * 352 + 20, ((RectTransform)products).sizeDelta.y);
        }
    }

    [Fact]
    public void AProductTypeListsItsProductsAndTheSwitchReloads()
    {
        using (var app = new App())
        {
            const string list = UI + "ProductType/Scroll/Content/";
            app.Do("click " + UI + "Menu/btnProductType", "click " + list + "TypeList/item&2");
            Assert.Null(Active(list + "TypeList"));
            // Type 2 lists products 3 and 4; the filter keeps only the item children of the list.
            Assert.Equal(new[] { "item&3", "item&4" }, Active(list + "ProList").transform.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("item")));
            app.Do("click " + UI + "ProductType/btnProductType");
            Assert.Null(Active(list + "ProList"));
            Assert.Equal(3, Active(list + "TypeList").transform.childCount);
            app.Do("click " + UI + "ProductType/btnProAll");
            // btnProAll reloads the list with all six products.
            Assert.Equal(6, Active(list + "ProList").transform.childCount);
        }
    }

    [Fact]
    public void TheCarouselHasAToggleAPageAndShowsThePageTurnedOn()
    {
        using (var app = new App())
        {
            const string top = UI + "Home/ProductTop/";
            Assert.Equal(4, Active(top + "Toggles").transform.childCount);
            Assert.True(Get<Toggle>(top + "Toggles/listToggle&0").isOn);
            Assert.Equal(0, Get<ScrollRect>(UI + "Home/ProductTop").horizontalNormalizedPosition);
            app.Do("click " + top + "Toggles/listToggle&2");
            Assert.False(Get<Toggle>(top + "Toggles/listToggle&0").isOn);
            // The turned-on toggle's index over the last index sets the position: 2 / (4 − 1) =
            // 2/3.
            Assert.Equal(2 / 3f, Get<ScrollRect>(UI + "Home/ProductTop").horizontalNormalizedPosition);
        }
    }

    [Fact]
    public void AnItemShowsItsTextAndAnIconThatIsDownloadedOnceThenReadFromTheCache()
    {
        using (var app = new App())
        {
            const string item = UI + "Home/Scroll/Content/RoomContent/RoomList/item&1/";
            Assert.Equal("手术室", Text(item + "Title"));
            Assert.Equal("　　数字化一体化手术室", Text(item + "Content"));
            Assert.Equal("64x64", Sprite(item + "Icon"));
            string cached = Path.Combine(app.DataDir, "Belratro", "pro1.png");
            // The downloaded 64 × 64 icon was saved to the data folder under pro1.png.
            Assert.Equal(64, Common.GetNativeFile(cached).width);
            // The cached file is overwritten with a 5 × 7 picture. The product type list then
            // shows 5x7, which proves it reads the cache instead of downloading again.
            Common.SaveNativeFile(new Texture2D(5, 7).EncodeToPNG(), cached);
            app.Do("click " + UI + "Menu/btnProductType");
            Assert.Equal("5x7", Sprite(UI + "ProductType/Scroll/Content/ProList/item&1/Icon"));
        }
    }
}
