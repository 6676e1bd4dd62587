/*
 * Keeps one persistent instance that creates the Player and the settings. Each time the login
 * scene loads, it runs a loading sequence: it checks for asset updates, refills the cache if the
 * data is outdated or not cached, builds the craft requirements from a bundled JSON recipe list,
 * and initialises the vehicle and attachment pools. It then sets IsDataReady and initialises the
 * login controller if one exists.
 */
using System.Collections;
using Newtonsoft.Json;
using TurboSquad;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;


public class GameMain : MonoBehaviour {
    public static GameMain Instance;
    public bool IsDataReady { get; private set; }

    public DraraVan.BattlePlayer BattlePlayer;
    public Player Player;
    public TurboSquadSettings TurboSquadSettings;

    [HideInInspector]
    public int LastReceivedToken;
    
    [SerializeField]
    private TextAsset craftRecipeJson;
    [HideInInspector]
    public CraftRequirement[] CraftRequirements;
    
    [HideInInspector]
    public bool IsAlreadyLogin;
    [HideInInspector]
    public bool IsShowNews = true;

    [HideInInspector]
    public Text LoadingMessage;

    void Awake() {
        // A duplicate from a later scene destroys itself and returns before subscribing, so only
        // the first instance handles sceneLoaded.
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        } else if (Instance != this) {
            Destroy(gameObject);
            return;
        }
        InitPlayer();
        
        TurboSquadSettings = new TurboSquadSettings();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene loadedScene, LoadSceneMode mode) {
        if (loadedScene.name == "Exobot_Login") {
            // This runs on every load of the login scene, so returning to login reloads the data
            // and rebuilds CraftRequirements.
            StartCoroutine(InitData());
        }    
    }

    public void InitPlayer()
    {
        this.Player = new Player();
    }

    IEnumerator InitData() {
        IsDataReady = false;
        // The login scene needs an object tagged LoadingMessage that has a Text component; its
        // text is updated as each step starts.
        LoadingMessage = GameObject.FindWithTag("LoadingMessage").GetComponent<Text>();
        Debug.Log("InitData");
        LoadingMessage.text = "CHECK FOR UPDATES...";
        yield return StartCoroutine(ExoAssetControl.Instance.CheckForUpdates());

        if (!ExoAssetControl.Instance.IsUpToDate || !ExoAssetControl.Instance.IsDataCached) {
            LoadingMessage.text = "LOADING DATA...";
            yield return StartCoroutine(ExoAssetControl.Instance.LoadDataToCache());    
        }
        
        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
        // TypeNameHandling.All makes Json.NET honour type names embedded in the JSON, so recipe
        // entries can be deserialized as the types they name.
        jsonSettings.TypeNameHandling = TypeNameHandling.All;
        
        //craft data
        CraftRecipe[] CraftRecipes = JsonConvert.DeserializeObject<CraftRecipe[]>(craftRecipeJson.text, jsonSettings);
        CraftRequirements = new CraftRequirement[CraftRecipes.Length];
        for (int i = 0; i < CraftRecipes.Length; i++) {
            // CraftRequirements keeps the recipe order: entry i is built from recipe i's DataId.
            CraftRequirements[i] =
                new Util.CraftRecipeDataAssetCreateRequest(CraftRecipes[i].DataId, false).CreatedAsset;
        }
        
        DraraVan.VehiclePool.Instance.Init();
        DraraVan.AttachmentPool.Instance.Init();
        // IsDataReady stays false from the start of InitData until the pools are initialised.
        IsDataReady = true;
        if(LoginControl.Instance != null)
            LoginControl.Instance.Init();
    }
}
