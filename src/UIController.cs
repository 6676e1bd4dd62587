/*
 * Central singleton that ties the hub UI together. Awake finds each screen and modal component by
 * scene tag and sorts the modals from topmost down. The Start coroutine waits for game data,
 * locates the hangar and lobby 3D preview roots, then opens the lobby. After that, OpenScreen
 * tracks the one current screen, and Escape presses go to that screen's back handler. Readiness
 * callbacks decide when the splash comes down, and the icon getters build sprite names from
 * prefixes and fall back to a default sprite when a lookup fails.
 */
using GameSparks.Api.Requests;
using TMPro;
using TurboSquad;
using DraraVan;
using UnityEngine;
using UnityEngine.U2D;
using Mech.Data;
using System.Collections;
using System.Collections.Generic;
using uGUIPanelManager;
using System.Linq;
using System;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this object wakes and after it
    /// is destroyed.
    /// </summary>
    public static UIController Instance;

    /// <summary>
    /// Filled in Awake and SetupModals and read-only outside this class. Each one depends on its
    /// tag being present in the loaded scene.
    /// </summary>
    public HangarScreen HangarScreen { get; private set; }
    public PlayerProfileView PlayerProfileView { get; private set; }
    public LobbyManager LobbyManager { get; private set; }
    public TopBarController TopBarController { get; private set; }
    public CraftingView CraftView { get; private set; }
    public VehicleStorage VehicleStorage { get; private set; }

    public FadeOutModal FadeOutModal { get; private set; }
    public ModalView ModalView { get; private set; }
    public LevelUpModalView LevelUpModalView { get; private set; }
    public PlayerLevelUpModalView PlayerLevelUpModalView { get; private set; }
    public PlayerLeagueUpModalView PlayerLeagueUpModalView { get; private set; }
    public CombatResultModal CombatResultModal { get; private set; }
    public LeaderboardView LeaderboardView { get; private set; }
    public SettingsView SettingsView { get; private set; }
    public LeagueStructureView LeagueStructureView { get; private set; }
    public ItemAcquiredView ItemAcquiredView { get; private set; }
    public ShopView ShopView { get; private set; }
    public NewsView NewsView { get; private set; }
    public ItemUpgradeModal ItemUpgradeModal { get; private set; }
    public ChestModal ChestModal { get; private set; }

    /// <summary>
    /// Overwritten in Awake with the TutorialTrigger on this same GameObject, so an Inspector value
    /// does not survive. If no such component exists it becomes null, which is why the tutorial
    /// helpers below check for null first.
    /// </summary>
    public TutorialTrigger TutorialTrigger;

    [HideInInspector]
    public int VehicleId;

    public AudioControl AudioControl;

    #region Atlas
    [SerializeField]
    SpriteAtlas AttachmentAtlas;
    [SerializeField]
    SpriteAtlas vehicleAtlas;
    [SerializeField]
    SpriteAtlas gridStyleAtlas;
    [SerializeField]
    SpriteAtlas propertyAtlas;
    [SerializeField]
    SpriteAtlas materialsAtlas;
    [SerializeField]
    SpriteAtlas currencyAtlas;
    [SerializeField]
    SpriteAtlas vehicleStorageAtlas;
    [SerializeField]
    SpriteAtlas LeagueAtlas;

    /// <summary>
    /// Prefixes and suffixes joined to caller-supplied names to form atlas sprite names, for
    /// example GetEquipmentSprite("1x1Rifle") looks up "Icon_1x1Rifle" and
    /// GetMaterialsIcon("40001") looks up "Mat_40001".
    /// </summary>
    readonly string strPartIconTitle = "Icon_";
    readonly string strOrthoIconTitle = "Ortho_";
    readonly string strSketchTitle = "Sketch_";
    readonly string strProperty = "_icon";
    readonly string strMat = "Mat_";
    readonly string strVehicleTitle = "Vehicle_";
    readonly string strLeagueTitle = "League";
    readonly string strCurrency = "currency_";
    /// <summary>
    /// Scratch field shared by every icon getter. Each call overwrites it before returning it, so
    /// callers should keep the returned value, not rely on this field.
    /// </summary>
    Sprite sprite;
    #endregion

    #region Mech Preview Root
    [SerializeField] GameObject splashScene;
    /// <summary>
    /// Both roots stay null until Start finishes waiting for data. Enable3DRoot tolerates that, but
    /// CurrentEnableRoot reads them directly and so needs Start to have completed.
    /// </summary>
    Transform hangar3DRoot;
    Transform lobby3DRoot;

    public enum Mech3DRootEnum
    {
        None = 0,
        Lobby = 1,
        Hangar = 2
    }
    #endregion


    #region Paths
    /// <summary>
    /// Tag strings must match tags defined in the project and sit on active objects when Awake
    /// runs. FindGameObjectWithTag only returns active objects, and the chained GetComponent call
    /// fails on a null result.
    /// </summary>
    public struct LobbyScreen
    {
        public const string ScreenTag = "LobbyScreen";
        public const string PreviewTag = "LobbyMechPreview";

        public const string MechRootPath = "MechRoot";
        public const string CameraPath = "MainCamera";
        public const string BgPath = "hangar_BG";
    }

    public struct HangarScreenTag
    {
        public const string ScreenTag = "HangarScreen";
    }

    public struct ShopViewScreen
    {
        public const string ScreenTag = "ShopScreen";
    }

    public struct TopBar
    {
        public const string BarTag = "TopBar";
    }

    public struct ProfileScreen
    {
        public const string ScreenTag = "PlayerProfileScreen";
        public const string PreviewTag = "ProfileMechPreview";

        public const string MechRootPath = "VehicleRoot";
        public const string CameraPath = "Camera";
    }
    public struct CraftScreen
    {
        public const string ScreenTag = "CraftScreen";
        public const string PreviewTag = "CraftAttachmentPreview";

        public const string MechRootPath = "AttachmentRoot";
        public const string CameraPath = "Camera";
    }

    public struct VehicleStorageScreen
    {
        public const string ScreenTag = "VehicleStorage";
        public const string PreviewTag = "VehicleStoragePreview";

        public const string MechRootPath = "MechRoot";
    }

    public struct HangarUIPath
    {
        public const string PreviewCamera = "3DViewCamera";
    }

    public struct Modal
    {
        public const string FadeOutModalTag = "FadeOutModal";
        public const string ModalTag = "Modal";
        public const string LevelUpModal = "LevelUpModal";
        public const string PlayerLevelUpModal = "PlayerLevelUpModal";
        public const string CombatResultModal = "CombatResultModal";
        public const string PlayerLeagueUpModal = "PlayerLeagueUpModal";
    }

    public struct Leaderboard
    {
        public const string ScreenTag = "Leaderboard";
    }

    public struct Settings
    {
        public const string ScreenTag = "Settings";
    }

    public struct LeagueStructure
    {
        public const string ScreenTag = "LeagueStructure";
    }

    public struct ItemAcquired
    {
        public const string ScreenTag = "ItemAcquired";
    }

    public struct NewsViewScreen
    {
        public const string ScreenTag = "NewsView";
    }

    public struct ItemUpgradeModalScreen
    {
        public const string ScreenTag = "ItemUpgradeModal";
    }

    public struct ChestModalScreen
    {
        public const string ScreenTag = "ChestModal";
    }
    #endregion

    /// <summary>
    /// Assigned only through OpenScreen. It stays null until Start opens the lobby, so Escape does
    /// nothing before then.
    /// </summary>
    ScreenBase currentScreen;
    /// <summary>
    /// Buffer reused by CurrentEnableUINames so the list is not reallocated on every call.
    /// </summary>
    List<string> currentEnableUIList;
    /// <summary>
    /// Ordered by SetupModals from topmost to bottommost, which is the order CheckModalBackEvent
    /// searches.
    /// </summary>
    List<ModalBackEvent> modalList;

    void Awake()
    {
        // The splash covers the UI from the first frame until CheckAllReady sees both readiness
        // flags set.
        splashScene.SetActive(true);
        // Multi-touch stays off only while this controller lives. OnDestroy turns it back on.
        Input.multiTouchEnabled = false;
        Instance = this;
		// Creates the stat calculator only when none exists yet, so an instance made elsewhere is
		// kept.
		if (MechStatCalculator.Instance == null)
			MechStatCalculator.Instance = new MechStatCalculator ();
    
        TutorialTrigger = GetComponent<TutorialTrigger>();
        // Passing true to GetComponentInChildren includes inactive children, so views whose
        // objects start disabled are still found. The plain GetComponent lookups need the
        // component on the tagged object itself.
        PlayerProfileView = GameObject.FindWithTag(ProfileScreen.ScreenTag).GetComponentInChildren<PlayerProfileView>(true);
        HangarScreen = GameObject.FindGameObjectWithTag(HangarScreenTag.ScreenTag).GetComponent<HangarScreen>();
        LobbyManager = GameObject.FindGameObjectWithTag(LobbyScreen.ScreenTag).GetComponentInChildren<LobbyManager>(true);
        TopBarController = GameObject.FindGameObjectWithTag(TopBar.BarTag).GetComponentInChildren<TopBarController>(true);
        VehicleStorage = GameObject.FindGameObjectWithTag(VehicleStorageScreen.ScreenTag).GetComponentInChildren<VehicleStorage>(true);
        CraftView = GameObject.FindGameObjectWithTag(CraftScreen.ScreenTag).GetComponent<CraftingView>();
        FadeOutModal = GameObject.FindGameObjectWithTag(Modal.FadeOutModalTag).GetComponent<FadeOutModal>();
        LeaderboardView = GameObject.FindGameObjectWithTag("Leaderboard").GetComponentInChildren<LeaderboardView>(true);
        LeagueStructureView = GameObject.FindGameObjectWithTag(LeagueStructure.ScreenTag).GetComponentInChildren<LeagueStructureView>(true);

        // Modals are resolved after the screens; SetupModals also builds the list that
        // CheckModalBackEvent needs.
        SetupModals();
    }

    void SetupModals ()
    {
        modalList = new List<ModalBackEvent>();

        ModalView = GameObject.FindGameObjectWithTag(Modal.ModalTag).GetComponentInChildren<ModalView>(true);
        modalList.Add(ModalView);

        LevelUpModalView = GameObject.FindGameObjectWithTag(Modal.LevelUpModal).GetComponentInChildren<LevelUpModalView>(true);
        modalList.Add(LevelUpModalView);

        PlayerLevelUpModalView = GameObject.FindGameObjectWithTag(Modal.PlayerLevelUpModal).GetComponentInChildren<PlayerLevelUpModalView>(true);
        modalList.Add(PlayerLevelUpModalView);

        CombatResultModal = GameObject.FindGameObjectWithTag(Modal.CombatResultModal).GetComponentInChildren<CombatResultModal>(true);
        modalList.Add(CombatResultModal);

        PlayerLeagueUpModalView = GameObject.FindGameObjectWithTag(Modal.PlayerLeagueUpModal).GetComponentInChildren<PlayerLeagueUpModalView>(true);
        modalList.Add(PlayerLeagueUpModalView);

        SettingsView = GameObject.FindGameObjectWithTag(Settings.ScreenTag).GetComponentInChildren<SettingsView>(true);
        modalList.Add(SettingsView);

        ItemAcquiredView = GameObject.FindGameObjectWithTag(ItemAcquired.ScreenTag).GetComponentInChildren<ItemAcquiredView>(true);
        modalList.Add(ItemAcquiredView);

        ShopView = GameObject.FindGameObjectWithTag(ShopViewScreen.ScreenTag).GetComponentInChildren<ShopView>(true);
        modalList.Add(ShopView);

        NewsView = GameObject.FindGameObjectWithTag(NewsViewScreen.ScreenTag).GetComponentInChildren<NewsView>(true);
        modalList.Add(NewsView);

        ItemUpgradeModal = GameObject.FindGameObjectWithTag(ItemUpgradeModalScreen.ScreenTag).GetComponentInChildren<ItemUpgradeModal>(true);
        modalList.Add(ItemUpgradeModal);

        ChestModal = GameObject.FindGameObjectWithTag(ChestModalScreen.ScreenTag).GetComponentInChildren<ChestModal>(true);
        modalList.Add(ChestModal);

        // Sorts descending by the sibling index of each modal's parent. In uGUI a later sibling
        // renders in front, so the frontmost modal comes first; for example, parents at indices 7
        // and 3 give the 7 first. List.Sort is not stable, so modals under the same parent have no
        // fixed order among themselves.
        modalList.Sort((ModalBackEvent x, ModalBackEvent y) =>
        {
            if (x.transform.parent.GetSiblingIndex() > y.transform.parent.GetSiblingIndex())
                return -1;
            else if (x.transform.parent.GetSiblingIndex() < y.transform.parent.GetSiblingIndex())
                return 1;
            else
                return 0;
        });
    }

    void OnDestroy()
    {
        Input.multiTouchEnabled = true;
        Instance = null;
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, which lets it wait across frames for data
    /// without blocking.
    /// </summary>
    IEnumerator Start()
    {
        uGUIPanelManager.uGUIManager.instance.SearchPaneles();

        // player savefile confirmation
        GameMain.Instance.Player.SavePlayerGems(GameMain.Instance.Player.Gems);
        // Writes the current gem and metal counts back through the player's save methods before
        // the data wait.
        GameMain.Instance.Player.SavePlayerMetal(GameMain.Instance.Player.Metal);

        // At a music volume of zero the hangar music is never switched on here.
        if (GameMain.Instance.TurboSquadSettings.MusicVolume > 0)
        {
            AudioControl.EnableHangarBGM(true);
        }

        // One WaitForEndOfFrame instance is reused so the polling loop does not allocate a new one
        // each frame.
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Polls once per frame. If IsDataReady never becomes true, the preview roots are not found
        // and the lobby never opens.
        while (!GameMain.Instance.IsDataReady)
        {
            yield return wait;
        }

        Transform previewRoot = null;

        // The null checks make the tag lookups run only once. Each preview object must be active
        // and have a child named MechRoot, or later root access fails.
        if (hangar3DRoot == null)
        {
            previewRoot = GameObject.FindWithTag("HangarMechPreview").transform;
            hangar3DRoot = previewRoot.Find("MechRoot");
        }

        if (lobby3DRoot == null)
        {
            previewRoot = GameObject.FindWithTag("LobbyMechPreview").transform;
            lobby3DRoot = previewRoot.Find("MechRoot");
        }

        // currentScreen is still null here, so nothing is closed before the lobby opens.
        OpenScreen(LobbyManager, new object[0]);
        // The lobby opens once after each sign-in: a league reached since the player was last shown it is shown now.
        GameMain.Instance.Player.CheckLeagueUp();
    }

    void Update()
    {
        // On Android the hardware back button arrives as Escape. The press is ignored while any
        // panel is animating, a loading screen is up or a tutorial controller exists.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (currentScreen != null && !uGUIManager.instance.atleastonepanelismoving && !ConnectLoadingScreen.Instance.IsLoading && TutorialController.Instance == null)
            {
                currentScreen.BackEventProcess();
            }
        }
    }

    public void CheckTutorialSave()
    {
        TutorialTrigger.CheckDestroyTutorial();
    }

    /// <summary>
    /// Closes the previous screen before opening the new one. Opening the same screen again calls
    /// Close and then Open on that same screen. The arguments are passed straight to Open.
    /// </summary>
    public void OpenScreen(ScreenBase screen, params object[] objs)
    {
        if (currentScreen != null)
        {
            currentScreen.Close();
        }

        currentScreen = screen;
        currentScreen.Open(objs);
    }

    public GameObject GetCurrentScreenObj()
    {
        if (currentScreen != null)
        {
            return currentScreen.gameObject;
        }
        return null;
    }

    /// <summary>
    /// CallTutorialTrigger, CheckShowEquipAnim and GetTutorialStep do nothing without a
    /// TutorialTrigger. GetTutorialStep returns -1 in that case.
    /// </summary>
    public void CallTutorialTrigger(bool isLobby = false)
    {
        if (TutorialTrigger == null)
            return;

        TutorialTrigger.CheckTutorial(isLobby);
    }

    public void CheckShowEquipAnim()
    {
        if (TutorialTrigger == null)
            return;

        TutorialTrigger.CheckShowEquipTutorialAnim();
    }

    public int GetTutorialStep(TutorialChapter chapter, string content)
    {
        if (TutorialTrigger == null)
            return -1;

        return TutorialTrigger.GetStep(chapter, content);
    }

    #region Check Ready
    /// <summary>
    /// The flags are only ever set, never cleared. Once both are true, every later CheckAllReady
    /// call runs the ready branch again and hides the splash again.
    /// </summary>
    bool craftDataReady;
    public void CraftReady()
    {
        craftDataReady = true;
        CheckAllReady();
    }

    bool mechCreateReady;
    public void MechReady()
    {
        mechCreateReady = true;
        CheckAllReady();
    }

    /// <summary>
    /// Sets no flag of its own, so it only re-runs the check. The shop list never holds back the
    /// splash.
    /// </summary>
    public void ShopListReady()
    {
        CheckAllReady();
    }

    public bool CheckAllReady()
    {
        // Both flags are needed regardless of order, for example CraftReady then MechReady: the
        // first call returns false and the second hides the splash.
        if (craftDataReady && mechCreateReady)
        {
            // all ready
            if (GameMain.Instance.IsShowNews && GameMain.Instance.Player.Tutorial.CompletedTutorial())
            {
                NewsView.ShowNewsView();
            }

            // Cleared whether or not the news was shown, so a player still in the tutorial does
            // not get the news on a later ready check.
            GameMain.Instance.IsShowNews = false;

            splashScene.SetActive(false);

            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region Get UI Icon
    /// <summary>
    /// Uses iconName exactly as given, unlike GetEquipmentSprite, which adds the "Icon_" prefix.
    /// Only the fallback name carries the prefix. If the fallback sprite is also missing from the
    /// atlas, null is returned.
    /// </summary>
    public Sprite GetWeaponAtlasSprite(string iconName)
    {
        sprite = AttachmentAtlas.GetSprite(iconName);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Icon Name: " + iconName);
            sprite = AttachmentAtlas.GetSprite(strPartIconTitle + "1x1Rifle");
        }

        return sprite;
    }

    public Sprite GetVehicleSprite(string iconName)
    {
        sprite = vehicleAtlas.GetSprite(iconName);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Icon Name: " + iconName);
            sprite = vehicleAtlas.GetSprite("Icon_Rrex");
        }

        return sprite;
    }

    public Sprite GetEquipmentSprite(string iconName)
    {
        sprite = AttachmentAtlas.GetSprite(strPartIconTitle + iconName);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Icon Name: " + iconName);
            sprite = AttachmentAtlas.GetSprite(strPartIconTitle + "1x1Rifle");
        }

        return sprite;
    }

    public Sprite GetOrthoSprite(string orthoName)
    {
        sprite = AttachmentAtlas.GetSprite(strOrthoIconTitle + orthoName);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Ortho Name: " + orthoName);
            sprite = AttachmentAtlas.GetSprite(strOrthoIconTitle + "1x1Rifle");
        }

        return sprite;
    }

    public Sprite GetGridStyleSprite(string gridStyle)
    {
        sprite = gridStyleAtlas.GetSprite(gridStyle);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Grid Style: " + gridStyle);
            sprite = gridStyleAtlas.GetSprite("GridStyle_111");
        }

        return sprite;
    }

    public Sprite GetSketchSprite(string sketchName)
    {
        sprite = AttachmentAtlas.GetSprite(strSketchTitle + sketchName);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Sketch Name: " + sketchName);
            sprite = AttachmentAtlas.GetSprite(strSketchTitle + "1x1Rifle");
        }
        return sprite;
    }

    /// <summary>
    /// Maps each enhance type to a sketch name, which GetSketchSprite prefixes with "Sketch_".
    /// Types not listed return null without logging a warning.
    /// </summary>
    public Sprite GetAttachmentSketchSprite(Mech.Data.EnhanceType type)
    {
        switch (type)
        {
            case EnhanceType.Ammo:
                return GetSketchSprite("Ammo");
            case EnhanceType.Power:
                return GetSketchSprite("Reactor");
            case EnhanceType.MaxArmor:
                return GetSketchSprite("Plating");
            case EnhanceType.ReloadTime:
                return GetSketchSprite("Spring");
            case EnhanceType.WalkSpeed:
                return GetSketchSprite("Thruster");
            case EnhanceType.Shield:
                return GetSketchSprite("Shield");
        }

        return null;
    }

    public Sprite GetAttachmentPropertyIcon(string propertyName)
    {
        sprite = propertyAtlas.GetSprite(propertyName + strProperty);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Property Name: " + propertyName);
            sprite = propertyAtlas.GetSprite("ammo_icon");
        }

        return sprite;
    }

    public Sprite GetMaterialsIcon(string itemId)
    {
        sprite = materialsAtlas.GetSprite(strMat + itemId);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Item Id: " + itemId);
            sprite = materialsAtlas.GetSprite("Mat_40001");
        }

        return sprite;
    }

    /// <summary>
    /// No fallback here: an id with no sprite in the atlas returns null.
    /// </summary>
    public Sprite GetCurrencyIcon(int currencyId)
    {
        sprite = currencyAtlas.GetSprite(strCurrency + currencyId);
        return sprite;
    }

    public Sprite GetStorageIcon(int vehicleId)
    {
        sprite = vehicleStorageAtlas.GetSprite(strVehicleTitle + vehicleId);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid Vehicle Id: " + vehicleId);
            sprite = vehicleStorageAtlas.GetSprite("Vehicle_1");
        }
        return sprite;
    }

    public Sprite GetLeagueIcon(int league)
    {
        // Five league numbers share one icon: leagues 1 to 5 give League1, 6 to 10 give League2,
        // and 11 gives League3. League 0 gives League0, which falls through to the League1
        // fallback if the atlas has no such sprite.
        int leagueNo = (int)System.Math.Ceiling(league / 5f);

        sprite = LeagueAtlas.GetSprite(strLeagueTitle + leagueNo);

        if (sprite == null)
        {
            Debug.LogWarning("Invalid League: " + leagueNo);
            sprite = LeagueAtlas.GetSprite("League1");
        }
        return sprite;
    }
    #endregion

    #region Get Current Enable UI
    /// <summary>
    /// Counts panels in the Show or ToggleIn state. The result is a fresh array, so later calls
    /// clearing the shared list do not change what callers already hold.
    /// </summary>
    public string[] CurrentEnableUINames(bool exceptTopBar = false)
    {
        if (currentEnableUIList == null)
        {
            currentEnableUIList = new List<string>();
        }
        else
        {
            currentEnableUIList.Clear();
        }

        uGUIManagedPanel[] inst = uGUIManager.instance.managedPanels
            .Where(x => x.panelState == PanelState.Show || x.panelState == PanelState.ToggleIn)
            .ToArray();

        for (int i = 0; i < inst.Length; i++)
        {
            // The top bar is excluded by GameObject name, so any other panel with the same name is
            // skipped as well.
            if (exceptTopBar && inst[i].gameObject.name == TopBarController.gameObject.name)
            {
                continue;
            }
            currentEnableUIList.Add(inst[i].gameObject.name);
        }
        

        return currentEnableUIList.ToArray();
    }

    public Mech3DRootEnum CurrentEnableRoot()
    {
        // The hangar is checked first, so if both roots are active the result is Hangar.
        if (hangar3DRoot.gameObject.activeInHierarchy)
        {
            return Mech3DRootEnum.Hangar;
        }
        else if (lobby3DRoot.gameObject.activeInHierarchy)
        {
            return Mech3DRootEnum.Lobby;
        }
        else
        {
            return Mech3DRootEnum.None;
        }
    }

    /// <summary>
    /// None deactivates both roots, and any other value activates exactly one. The call is skipped
    /// entirely until Start has found both roots.
    /// </summary>
    public void Enable3DRoot(Mech3DRootEnum root)
    {
        if (hangar3DRoot == null || lobby3DRoot == null)
            return;

        hangar3DRoot.gameObject.SetActive(root == Mech3DRootEnum.Hangar);
        lobby3DRoot.gameObject.SetActive(root == Mech3DRootEnum.Lobby);
    }

    #endregion

    #region Setup Mech
    /// <summary>
    /// Creates a new copy from the pool for each equipped attachment and hands it to the arms setup
    /// for its grid cell. This method only adds objects; it does not remove attachments placed by
    /// earlier calls.
    /// </summary>
    public void SetupMechAttachment(Mech.Data.PlayerMech mech, MechArmsSetup armsSetup)
    {
        foreach (KeyValuePair<EquipSide, List<EquippableAttachment>> equipSide in mech.EquippedAttachments)
        {
            int loopCount = equipSide.Value.Count;

            for (int i = 0; i < loopCount; ++i)
            {
                GameObject item = GameObject.Instantiate(AttachmentPool.Instance.Pool[equipSide.Value[i].Model]);
                item.SetActive(true);
                item.GetComponent<AttachmentHitpointHUD>().RemoveHUD();
                switch (equipSide.Key)
                {
                    case EquipSide.Front:
                        armsSetup.AttachToFront(item.transform, equipSide.Value[i].EquippedGrid);
                        break;
                    case EquipSide.Back:
                        armsSetup.AttachToBack(item.transform, equipSide.Value[i].EquippedGrid);
                        break;
                    case EquipSide.Left:
                        // Only the left side also receives the first dimension of that side's
                        // equippable grid array.
                        armsSetup.AttachToLeft(item.transform, equipSide.Value[i].EquippedGrid, mech.Vehicle.EquippableGrids[EquipSide.Left].GetLength(0));
                        break;
                    case EquipSide.Right:
                        armsSetup.AttachToRight(item.transform, equipSide.Value[i].EquippedGrid);
                        break;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// The threshold sits just above 4:3, which is about 1.333: 1024x768 returns false and
    /// 1920x1080, about 1.78, returns true. Portrait ratios below 1 also return false.
    /// </summary>
    public bool IsWidescreen()
    {
        if ((float)Screen.width / (float)Screen.height < 1.34f)
        {
            return false;
        }
        return true;

    }

    /// <value> Return true if found one and executed panel back event else false </value>
    public bool CheckModalBackEvent()
    {
        // Searches from the frontmost modal down and runs the back event of only the first one in
        // the Show state, then returns. A ToggleIn modal is not counted here, unlike in
        // CurrentEnableUINames. Each modal's GameObject name is used as its panel name in the
        // lookup.
        for (int i = 0; i < modalList.Count; i++)
        {
            if(uGUIManager.instance.FindPanelInst(modalList[i].gameObject.name).panelState == PanelState.Show)
            {
                modalList[i].BackEvent();
                return true;
            }
        }
        return false;
    }
}
