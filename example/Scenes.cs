// The host's part of the Unity player: the scenes SStart and SMain and the assets under Resources,
// built in code with every script of src/ on an object and each public field set as the scenes set it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using cn.sharesdk.unity3d;
using cn.SMSSDK.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register(string serverDataDir)
    {
        Player.RegisterScene("SStart", BuildStart);
        Player.RegisterScene("SMain", () => BuildMain(serverDataDir));
    }

    static GameObject Go(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(Transform parent, string name, bool active = true) where T : Component, new()
    {
        return Go(parent, name, active).AddComponent<T>();
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>A button with an Image on it and, when labelled, a child "Text".</summary>
    static Button Btn(Transform parent, string name, string label = null, bool active = true)
    {
        GameObject go = Go(parent, name, active);
        go.AddComponent<Image>();
        if (label != null) Label(go.transform, "Text", label);
        return go.AddComponent<Button>();
    }

    /// <summary>A button with a child "Image" that marks it selected.</summary>
    static Button Tab(Transform parent, string name, bool selected)
    {
        Button b = Btn(parent, name, name);
        Go(b.transform, "Image", selected).AddComponent<Image>();
        return b;
    }

    static ScrollRect Scroll(Transform parent, string name, out RectTransform content, bool active = true)
    {
        ScrollRect sr = Add<ScrollRect>(parent, name, active);
        sr.verticalScrollbar = Add<Scrollbar>(sr.transform, "Scrollbar");
        sr.content = content = (RectTransform)Go(sr.transform, "Content").transform;
        content.sizeDelta = new Vector2(1080, 1600);
        return sr;
    }

    static Sprite Blank(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        s.name = name;
        return s;
    }

    static void BuildStart()
    {
        StartUp startUp = Go(null, "Canvas").AddComponent<StartUp>();
        startUp.processBar = Add<Slider>(startUp.transform, "ProcessBar");
        startUp.lblProcessText = Label(startUp.transform, "lblProcessText");
        startUp.lblNum = Label(startUp.transform, "lblNum");
    }

    static void BuildMain(string serverDataDir)
    {
        RegisterAssets(serverDataDir);

        GameObject goManager = Go(null, "Manager");
        Manager manager = goManager.AddComponent<Manager>();
        goManager.AddComponent<Common>();
        Member member = goManager.AddComponent<Member>();
        Transform ui2d = Go(Go(null, "UI").transform, "UI2D").transform;
        Transform models = Go(null, "Models").transform;

        // 首页
        GameObject goHome = Go(ui2d, "Home");
        HomeManager home = goHome.AddComponent<HomeManager>();
        manager.roomTopItemList = Carousel(goHome.transform, "RoomTop", "room_list", "TopRoom");
        manager.proTopItemList = Carousel(goHome.transform, "ProductTop", "pro_list", "TopProduct");
        home.btnScan = Btn(goHome.transform, "btnScan", "扫一扫");
        home.btnSearch = Btn(goHome.transform, "btnSearch", "搜索");
        home.btnRoom = Btn(goHome.transform, "btnRoom", "展厅");
        Go(home.btnRoom.transform, "Line");
        home.btnProduct = Btn(goHome.transform, "btnProduct", "产品");
        Go(home.btnProduct.transform, "Line", false);
        Btn(goHome.transform, "btnTel", "400热线").gameObject.AddComponent<OpenTel>();
        home.srContent = Scroll(goHome.transform, "Scroll", out RectTransform homeContent);
        home.sContentBar = home.srContent.verticalScrollbar;
        home.rtfRoom = (RectTransform)Go(homeContent, "RoomContent").transform;
        home.rtfProduct = (RectTransform)Go(homeContent, "ProductContent", false).transform;
        home.goRoom = home.rtfRoom.gameObject;
        home.goProduct = home.rtfProduct.gameObject;
        home.srContent.content = home.rtfRoom;
        manager.roomItemList = home.roomItemList = Grid(home.rtfRoom, "RoomList", "room_list", "ListRoom", true);
        Grid(home.rtfProduct, "ProductList", "pro_list", "ListProduct", true);

        // 产品分类
        GameObject goProductType = Go(ui2d, "ProductType", false);
        ProductType productType = goProductType.AddComponent<ProductType>();
        productType.btnProAll = Btn(goProductType.transform, "btnProAll", "全部");
        productType.btnProductType = Btn(goProductType.transform, "btnProductType", "分类");
        Scroll(goProductType.transform, "Scroll", out RectTransform typeContent);
        productType.proItemList = Grid(typeContent, "ProList", "pro_list", "ListProduct", true);
        productType.proTypeItemList = Grid(typeContent, "TypeList", "pro_type_list", "ListProType", true);
        productType.proContent = productType.proItemList.gameObject;
        productType.proType = productType.proTypeItemList.gameObject;
        manager.proItemList = home.proItemList = productType.proItemList;
        manager.goProType = home.goProType = productType.proType;

        // 客服
        GameObject goService = Go(ui2d, "ServicePanel", false);
        goService.AddComponent<CustomerService>();
        CustomerServiceManager service = goService.AddComponent<CustomerServiceManager>();
        service.txtSend = Add<InputField>(goService.transform, "txtSend");
        service.btnSend = Btn(goService.transform, "btnSend", "发送");
        service.btnClose = Btn(goService.transform, "btnClose");
        service.scrollrect = Scroll(goService.transform, "Scroll", out RectTransform serviceContent);
        service.tfContentParent = serviceContent;
        ControlChatRoom chat = Go(goService.transform, "ChatRoom").AddComponent<ControlChatRoom>();
        chat.inputfield = Add<InputField>(chat.transform, "txtChat");
        chat.btnEnter = Btn(chat.transform, "btnEnter", "发送");
        chat.scrollrect = Scroll(chat.transform, "Scroll", out RectTransform chatContent);
        chat.contentParent = chatContent.gameObject;
        chat.manPrefab = Bubble("ChatMan", true);
        chat.servicePrefab = Bubble("ChatService", false);

        // 官网
        GameObject goWebSite = Go(ui2d, "WebSitePanel", false);
        goWebSite.AddComponent<WebSiteManager>().webView = goWebSite.AddComponent<WebView>();

        // 我的
        GameObject goMine = Go(ui2d, "Mine", false);
        MineManager mine = goMine.AddComponent<MineManager>();
        member.imgHead = Add<Image>(goMine.transform, "imgHead");
        member.imgHead.sprite = Resources.Load<Sprite>("images/head");
        member.lblTitle = Label(goMine.transform, "lblTitle", "登录");
        mine.btnLogin = Btn(goMine.transform, "btnLogin", "登录");
        mine.btnCollect = Btn(goMine.transform, "btnCollect", "我的收藏");
        mine.btnMemberInfo = Btn(goMine.transform, "btnMemberInfo", "个人信息");
        mine.btnQRCode = Btn(goMine.transform, "btnQRCode", "我的名片");
        mine.btnRequirement = Btn(goMine.transform, "btnRequirement", "需求提交");
        mine.btnCancel = member.btnCancel = Btn(goMine.transform, "btnCancel", "退出登录", false);

        Transform memberPanel = Go(ui2d, "MemberPanel").transform;
        mine.goMemberPanel = memberPanel.gameObject;
        UITips uiTips = manager.uiTips = Go(ui2d, "Tips").AddComponent<UITips>();
        uiTips.lblMessage = Label(uiTips.transform, "Text");
        uiTips.transform.localScale = Vector3.zero;

        UserAgreement agreement = Go(memberPanel, "UserAgreement", false).AddComponent<UserAgreement>();
        agreement.scrollRect = Scroll(agreement.transform, "Scroll", out RectTransform agreementContent);
        agreement.btnClose = Btn(agreement.transform, "btnClose");
        agreement.lblTitle = Label(agreement.transform, "lblTitle");
        agreement.lblUserAgreementContent = Label(agreementContent, "lblUserAgreementContent", "用户协议正文");
        agreement.lblPrivacyPolicy = Label(agreementContent, "lblPrivacyPolicy", "隐私政策正文");
        agreement.lblUserAgreementContent.gameObject.SetActive(false);
        agreement.lblPrivacyPolicy.gameObject.SetActive(false);

        GameObject goLogin = Go(memberPanel, "LoginPanel", false);
        UserLogin login = member.userLogin = goLogin.AddComponent<UserLogin>();
        login.uiTips = uiTips;
        login.member = member;
        login.userAgreement = agreement;
        login.smssdk = goLogin.AddComponent<SMSSDK>();
        login.ssdk = goLogin.AddComponent<ShareSDK>();
        login.txtUserName = Add<InputField>(goLogin.transform, "txtUserName");
        login.txtCode = Add<InputField>(goLogin.transform, "txtCode");
        login.btnGetCode = Btn(goLogin.transform, "btnGetCode");
        Label(login.btnGetCode.transform, "lblCodeInfo", "获取验证码");
        login.btnLogin = Btn(goLogin.transform, "btnLogin", "登录");
        login.btnWXLogin = Btn(goLogin.transform, "btnWXLogin");
        login.btnQQLogin = Btn(goLogin.transform, "btnQQLogin");
        login.btnClose = Btn(goLogin.transform, "btnClose");
        login.btnUserAgreement = Btn(goLogin.transform, "btnUserAgreement", "《用户协议》");
        login.btnPrivacyPolicy = Btn(goLogin.transform, "btnPrivacyPolicy", "《隐私政策》");
        login.cbUserSelect = Add<Toggle>(goLogin.transform, "cbUserSelect");
        mine.goLogin = goLogin;

        GetCode code = Go(memberPanel, "CodePanel", false).AddComponent<GetCode>();
        code.member = member;
        code.btnClose = Btn(code.transform, "btnClose");
        code.imgHead = Add<Image>(code.transform, "imgHead");
        code.lblTitle = Label(code.transform, "lblTitle");
        code.riCode = Add<RawImage>(code.transform, "riCode");
        mine.goQRCode = code.gameObject;

        Collect collect = Go(memberPanel, "CollectPanel", false).AddComponent<Collect>();
        collect.member = member;
        collect.btnRoom = Tab(collect.transform, "btnRoom", true);
        collect.btnProduct = Tab(collect.transform, "btnProduct", false);
        collect.btnClose = Btn(collect.transform, "btnClose");
        Scroll(collect.transform, "Scroll", out RectTransform collectContent);
        collect.tfParent = collectContent;
        mine.goCollent = collect.gameObject;

        EditMemberInfo edit = Go(memberPanel, "MemberInfoPanel", false).AddComponent<EditMemberInfo>();
        edit.member = member;
        edit.btnHospital = Tab(edit.transform, "btnHospital", true);
        edit.btnDistributor = Tab(edit.transform, "btnDistributor", false);
        edit.txtName = Add<InputField>(edit.transform, "txtName");
        edit.txtHospital = Add<InputField>(edit.transform, "txtHospital");
        edit.txtDepartment = Add<InputField>(edit.transform, "txtDepartment");
        edit.txtTitle = Add<InputField>(edit.transform, "txtTitle");
        edit.txtCompanyName = Add<InputField>(edit.transform, "txtCompanyName", false);
        edit.txtPost = Add<InputField>(edit.transform, "txtPost", false);
        edit.txtPhone = Add<InputField>(edit.transform, "txtPhone");
        edit.btnSave = Btn(edit.transform, "btnSave", "保存");
        edit.btnClose = Btn(edit.transform, "btnClose");
        mine.goMemberInfo = edit.gameObject;

        Requirement requirement = Go(memberPanel, "RequirementsPanel", false).AddComponent<Requirement>();
        requirement.member = member;
        requirement.txtProduct = Add<InputField>(requirement.transform, "txtProduct");
        requirement.txtFunctional = Add<InputField>(requirement.transform, "txtFunctional");
        requirement.btnSave = Btn(requirement.transform, "btnSave", "提交");
        requirement.btnClose = Btn(requirement.transform, "btnClose");
        mine.goRequirement = requirement.gameObject;

        UserCancel cancel = Go(memberPanel, "CancelPanel", false).AddComponent<UserCancel>();
        cancel.member = member;
        cancel.btnCancel = mine.btnCancel;
        cancel.btnConfirm = Btn(cancel.transform, "btnConfirm", "确定");
        cancel.btnClose = Btn(cancel.transform, "btnClose");
        mine.goCencel = cancel.gameObject;

        // 扫码
        ARScan scan = Go(ui2d, "ScanPanel", false).AddComponent<ARScan>();
        scan.btnClose = Btn(scan.transform, "btnClose");
        scan.goHome = goHome;
        home.goScan = scan.gameObject;

        // 展厅详情
        RoomInfo room = manager.roomInfo = home.roomInfo = Go(ui2d, "RoomInfo", false).AddComponent<RoomInfo>();
        room.member = member;
        room.btnClose = Btn(room.transform, "btnClose");
        room.btnCollect = Btn(room.transform, "btnCollect");
        room.lblTitle = Label(room.transform, "lblTitle");
        room.webView = Add<WebView>(room.transform, "WebView");
        Add<WebViewController>(Go(ui2d, "RoomView", false).transform, "Controller", false);

        // 产品详情
        ProductInfo product = manager.productInfo = home.productInfo = Go(ui2d, "ProductInfo", false).AddComponent<ProductInfo>();
        product.member = member;
        product.tfModelParent = models;
        product.btnClose = Btn(product.transform, "btnClose");
        product.btnMax = Btn(product.transform, "btnMax");
        product.btnCollect = Btn(product.transform, "btnCollect");
        product.lblTitle = Label(product.transform, "lblTitle");
        ScrollRect productScroll = Scroll(product.transform, "Scroll", out product.rtContent);
        product.scrollbar = productScroll.verticalScrollbar;
        product.imgExplainContent = Add<Image>(product.rtContent, "Explain");
        product.lblExplainContent = Label(product.imgExplainContent.transform, "Text");
        product.imgFeaturesContent = Add<Image>(product.rtContent, "Features");
        product.lblFeaturesContent = Label(product.imgFeaturesContent.transform, "Text");
        AVProVideo smallVideo = product.avProVideo = Video(manager, Go(product.rtContent, "VideoSmall", false).transform, "btnMax");
        AVProVideo fullVideo = Video(manager, Go(ui2d, "VideoFull", false).transform, "btnMin");
        smallVideo.videoMaxMin = fullVideo;
        fullVideo.videoMaxMin = smallVideo;

        // 底部菜单
        GameObject goMenu = Go(ui2d, "Menu");
        UIManager uiManager = service.uiManager = goMenu.AddComponent<UIManager>();
        string[] menuNames = { "btnHome", "btnProductType", "btnService", "btnWebSite", "btnMine" };
        uiManager.btnMenu = menuNames.Select(n => Tab(goMenu.transform, n, true)).ToArray();
        foreach (Button b in uiManager.btnMenu)
            b.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("images/" + b.name + (b.name == "btnHome" ? "Select" : ""));
        uiManager.goMenuPanel = new[] { goHome, goProductType, goService, goWebSite, goMine };
        home.goBottom = scan.goBottom = goMenu;

        Image masker = manager.masker = Add<Image>(ui2d, "Masker", false);
        masker.color = new Color(0, 0, 0, 0);
        manager.goSubMenus = new[] { goLogin, code.gameObject, collect.gameObject, edit.gameObject, requirement.gameObject, scan.gameObject, goService, product.gameObject };
    }

    static ItemList Carousel(Transform parent, string name, string action, string itemPrefab)
    {
        ScrollRect sr = Add<ScrollRect>(parent, name);
        PageView pageView = sr.gameObject.AddComponent<PageView>();
        pageView.scrollRect = sr;
        ItemList list = Add<ItemList>(sr.transform, "Content");
        sr.content = (RectTransform)list.transform;
        list.pageView = pageView;
        list.tfToggleParent = pageView.tfToggleParent = Add<ToggleGroup>(sr.transform, "Toggles").transform;
        list.actionName = action;
        list.perfabItemName = itemPrefab;
        list.perfabToggleName = "ListToggle";
        list.pageSize = 1;
        return list;
    }

    static ItemListContent Grid(Transform parent, string name, string action, string itemPrefab, bool isCreateNull)
    {
        ItemListContent list = Add<ItemListContent>(parent, name);
        list.gameObject.AddComponent<GridLayoutGroup>();
        ((RectTransform)list.transform).sizeDelta = new Vector2(1050, 450);
        list.rtParent = (RectTransform)parent;
        list.listBG = Add<Image>(parent, name + "BG");
        list.listBG.enabled = false;
        list.actionName = action;
        list.perfabItemName = itemPrefab;
        list.isCreateNull = isCreateNull;
        return list;
    }

    static AVProVideo Video(Manager manager, Transform parent, string toggleName)
    {
        AVProVideo video = Add<AVProVideo>(parent, "Video");
        video.manager = manager;
        video.btnPlay = Btn(video.transform, "btnPlay");
        video.btnPause = Btn(video.transform, "btnPause");
        video.btnMaxMin = Btn(video.transform, toggleName);
        video.lblTime = Label(video.transform, "lblTime");
        video.videoSeekSlider = Add<Slider>(video.transform, "Slider");
        video.videoSeekSlider.onValueChanged.AddListener((value) => { video.OnVideoSeekSlider(); });
        return video;
    }

    static GameObject Bubble(string name, bool fitText)
    {
        GameObject go = Player.MakeAsset(Go(null, name));
        ((RectTransform)go.transform).sizeDelta = new Vector2(600, 280);
        Text text = Label(Go(go.transform, "ImgContent").transform, "Text", fitText ? "" : "您好，请问有什么可以帮您？");
        text.gameObject.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        return go;
    }

    static void RegisterAssets(string serverDataDir)
    {
        foreach (string s in new[] { "btnHome", "btnProductType", "btnService", "btnWebSite", "btnMine" })
            Player.RegisterResource("images/" + s + "Select", Blank(s + "Select"));
        foreach (string s in new[] { "btnHome", "btnProductType", "btnService", "btnWebSite", "btnMine", "collect", "selectCollect", "head" })
            Player.RegisterResource("images/" + s, Blank(s));
        var items = new Dictionary<string, int> { { "ListRoom", 1 }, { "ListProduct", 2 }, { "ListProType", 3 }, { "ListCollect", 1 }, { "TopRoom", 1 }, { "TopProduct", 2 } };
        foreach (KeyValuePair<string, int> item in items)
        {
            GameObject go = Go(null, item.Key);
            go.AddComponent<Image>();
            ItemInfo info = go.AddComponent<ItemInfo>();
            info.btnClick = go.AddComponent<Button>();
            info.type = item.Value;
            info.icon = Add<Image>(go.transform, "Icon");
            info.lblTitle = Label(go.transform, "Title");
            info.lblContent = Label(go.transform, "Content");
            Player.RegisterResource("Perfab/" + item.Key, go);
        }
        Player.RegisterResource("Perfab/ListToggle", Go(null, "ListToggle").AddComponent<Toggle>().gameObject);
        GameObject serviceInfo = Go(null, "ServiceInfo");
        Button call = Btn(Go(serviceInfo.transform, "ImgContent").transform, "btnCall", "");
        call.gameObject.AddComponent<CallTel>();
        Player.RegisterResource("Perfab/ServiceInfo", serviceInfo);
        GameObject customerInfo = Go(null, "CustomerInfo");
        Label(Go(customerInfo.transform, "ImgContent").transform, "lblSend");
        Player.RegisterResource("Perfab/CustomerInfo", customerInfo);

        using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(Path.Combine(serverDataDir, "data.json"))))
            foreach (JsonElement p in data.RootElement.GetProperty("products").EnumerateArray())
                Player.RegisterResource("Perfab/Products/" + p.GetProperty("pro_name").GetString(), Model(p.GetProperty("pro_name").GetString()));
    }

    /// <summary>A product model: the model turns under one finger, a small camera turns around it, a full-screen camera follows the mouse.</summary>
    static GameObject Model(string name)
    {
        GameObject go = Go(null, name);
        ShowProduct show = go.AddComponent<ShowProduct>();
        GameObject model = Go(go.transform, "Model");
        model.AddComponent<ModelControl>();
        ProductTurn turn = Add<ProductTurn>(go.transform, "MinCamera");
        turn.target = model.transform;
        show.minCamera = turn.gameObject;
        CameraNormalFollow follow = Add<CameraNormalFollow>(go.transform, "MaxCamera", false);
        follow.target = model.transform;
        follow.transform.localPosition = new Vector3(0, 0, -5);
        follow.minDistance = 2;
        follow.maxDistance = 10;
        show.maxCamera = follow.gameObject;
        show.goUIBG = Add<Image>(go.transform, "UIBG", false).gameObject;
        show.goMaxUI = Go(go.transform, "MaxUI", false);
        show.btnMin = Btn(show.goMaxUI.transform, "btnMin");
        return go;
    }
}
