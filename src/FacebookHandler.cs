/*
 * Signs the player into Facebook through the Prime31 Android plugin, syncs saved progress with a
 * Parse backend via ParseWrapper, and builds a friends list for ranking and sharing. Login leads
 * to getMe, whose callback makes the player entry m_fbFriendData[0]. The backend record for that
 * id is then compared with the local save, and the outcome either copies backend values into
 * PlayerDataController or uploads local ones. Both branches then fetch friends, keep those with
 * backend records, load their performances, raise OnFinishGetMyData and download photos one by
 * one. Changes to lives or coins re-upload progress while a session is open.
 */
using System;
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class FacebookHandler : MonoBehaviour 
{
    #region Variables

    public event Action< Texture2D > OnFacebookPictureDownloaded;
    public event Action OnFinishGetMyData;
    public event Action OnFacebookInitialize;
    public event Action OnLoginSuccessful;
    public event Action OnLoginFailed;
    public event Action OnShareBegin;
    public event Action OnShareSuccessful;
    public event Action OnShareFailed;
    /// <summary>
    /// Raised with the local values first and the backend values second. A subscriber is expected
    /// to answer through UISyncConflictPopUp.OnSolveSyncConflict; without a subscriber the backend
    /// values win.
    /// </summary>
    public event Action< ValuesToCompare, ValuesToCompare > OnSyncConflict;

    private bool initialized = false;

    /// <summary>
    /// Re-read on every access, so each check sees the current network state rather than a cached
    /// one.
    /// </summary>
    public bool InternetReachability { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

    private List< string > m_permissions = new List< string >();
    private bool m_sharing = false;
    private List< FacebookFriendData > m_fbFriendData = new List< FacebookFriendData >();
    /// <summary>
    /// Holds the list reference IlsDebug.debugs had when this component was created; every
    /// debugs.Add appends to that shared list.
    /// </summary>
    private List< string > debugs = IlsDebug.debugs;

    /// <summary>
    /// Set from outside this class. It decides whether SetMyParseValuesCallBack compares backend
    /// and local data or takes the backend record directly.
    /// </summary>
    private bool m_haveLocalSave = false;
    public bool HaveLocalSave { get { return m_haveLocalSave; } set { m_haveLocalSave = value; } }
    /// <summary>
    /// True from the start of Login until one of its outcomes (failure, permission present, or a
    /// reauthorization result) clears it. Over the session-open round trip it stays true, because
    /// LoginSuccessful re-enters Login.
    /// </summary>
    public bool TryingToLogin { get; private set; }
    /// <summary>
    /// Index into m_fbFriendData of the photo currently being fetched. It also tells StoreFBPhoto
    /// which entry a returned texture belongs to, so only one fetch may be in flight at a time.
    /// </summary>
    private int m_photosDownloaded = 0;
    private static FacebookHandler m_instance;
    /// <summary>
    /// Lazily finds the first FacebookHandler in the scene and caches it. If none exists,
    /// FindObjectOfType yields null and the lookup is repeated on the next access.
    /// </summary>
    public static FacebookHandler Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(FacebookHandler)) as FacebookHandler;
            }
            return m_instance;
        }
    }
    /// <summary>
    /// Returns the live list, not a copy. Index 0 is the player; indices 1 and up are friends, and
    /// later callbacks in the sync chain trim and refill it.
    /// </summary>
    public List< FacebookFriendData > FbFriendData { get { return m_fbFriendData; } }
    #endregion

    #region MonoBehavious
    /// <summary>
    /// PlayerDataController.Instance must already resolve here, since its events are subscribed
    /// during Awake. StoreFBPhoto joins OnFacebookPictureDownloaded so that passing the event as a
    /// fetch callback reaches it.
    /// </summary>
    private void Awake()
    {
        OnFacebookPictureDownloaded += this.StoreFBPhoto;
        PlayerDataController.Instance.OnChangeLives += OnChangeLives;
        PlayerDataController.Instance.OnChangeCoins += OnChangeCoins;
        UISyncConflictPopUp.OnSolveSyncConflict += OnSolveSyncConflict;
    }
    /// <summary>
    /// Mirrors every subscription made in Awake, so static and singleton publishers hold no handler
    /// of a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        OnFacebookPictureDownloaded -= this.StoreFBPhoto;
        PlayerDataController.Instance.OnChangeLives -= OnChangeLives;
        PlayerDataController.Instance.OnChangeCoins -= OnChangeCoins;
        UISyncConflictPopUp.OnSolveSyncConflict -= OnSolveSyncConflict;
    }
    private void Start()
    {
        Initialize(); 
    }
    #endregion

    /// <summary>
    /// Without a network connection it returns before init, leaving initialized false so a later
    /// Login can retry. OnFacebookInitialize fires only after a successful init.
    /// </summary>
    public void Initialize() 
    {
        debugs.Add("[FacebookHandler] Initialize");

        if (!InternetReachability)
        {
            debugs.Add("[FacebookHandler] Initialize - Internet NOT Reachability");
            return;
        }

        FacebookAndroid.init(true);
        initialized = true;

		if (OnFacebookInitialize != null)
            OnFacebookInitialize();
    }

    /// <summary>
    /// A closed session starts the plugin login, whose success re-enters this method; an open
    /// session moves on to the publish permission check. Only when publish_actions is present, or
    /// after a reauthorization result, does login finish and GetFacebookInfo start the sync chain.
    /// </summary>
    public void Login()
    {
        TryingToLogin = true;
        if (!initialized)
        {
            if (InternetReachability)
            {
                Initialize();
            }
            else
            {
                LoginFailed();
                return;
            }                
        }
        
        // Checked again even after the initialization branch, because that branch only runs when
        // initialized is false.
        if (!InternetReachability)
        {
            debugs.Add("[FacebookHandler] Login - Internet NOT Reachability");            
            LoginFailed();
            return;
        }
        
        if (!IsSessionValid())
        {
            debugs.Add("[FacebookHandler] Login - INVALID Session");

            // Both handlers detach themselves in LoginSuccessful or LoginFailed(P31Error), so each
            // login attempt subscribes them once.
            FacebookManager.sessionOpenedEvent += LoginSuccessful;
            FacebookManager.loginFailedEvent += LoginFailed;
            FacebookAndroid.login();
        }
        else
        {
            // The permission list must be refreshed before HasPermissions reads it; otherwise it
            // could hold permissions from an earlier session.
            LoadPermissions();

            if (!HasPermissions())
            {
                debugs.Add("[FacebookHandler] Has Authorization - FALSE");

                // A failed reauthorization is not a login failure: both handlers below finish the
                // login, so the player can play without publish permission.
                FacebookManager.reauthorizationSucceededEvent += HandlereauthorizationSucceededEvent;
                FacebookManager.reauthorizationFailedEvent += HandlereauthorizationFailedEvent;
                string[] permissions = { "publish_actions" };
                FacebookAndroid.reauthorizeWithPublishPermissions(permissions, FacebookSessionDefaultAudience.Everyone);
            }
            else
            {
                debugs.Add("[FacebookHandler] Has Authorization - TRUE");
                TryingToLogin = false;
                if (OnLoginSuccessful != null)
                    OnLoginSuccessful();
                GetFacebookInfo();
            }
        }
    }

	/// <summary>
	/// Reloads permissions so that CheckPermission, and through it ShareBestedFriend, sees the
	/// newly granted publish_actions.
	/// </summary>
	void HandlereauthorizationSucceededEvent()
    {
        debugs.Add("[FacebookHandler] HandleReauthorizationSucceededEvent");

        FacebookManager.reauthorizationSucceededEvent -= HandlereauthorizationSucceededEvent;
        FacebookManager.reauthorizationFailedEvent -= HandlereauthorizationFailedEvent;

        LoadPermissions();
        TryingToLogin = false;
        if (OnLoginSuccessful != null)
            OnLoginSuccessful();
        GetFacebookInfo(); // Inicializar FBData
    }

    /// <summary>
    /// Detaches both reauthorization handlers, then completes the login and data load the same way
    /// the success handler does. Permissions are not reloaded, so sharing stays refused.
    /// </summary>
    void HandlereauthorizationFailedEvent(P31Error obj)
    {
        debugs.Add("[FacebookHandler] HandleReauthorizationFailedEvent");

        FacebookManager.reauthorizationSucceededEvent -= HandlereauthorizationSucceededEvent;
        FacebookManager.reauthorizationFailedEvent -= HandlereauthorizationFailedEvent;

        TryingToLogin = false;
        if (OnLoginSuccessful != null)
            OnLoginSuccessful();
        GetFacebookInfo(); // Inicializar FBData
        
    }

    public bool IsSessionValid()
    {
        return FacebookAndroid.isSessionValid();        
    }

    /// <summary>
    /// Rebuilds m_permissions from scratch, casting each plugin entry to string, so permissions
    /// revoked since the last load drop out.
    /// </summary>
    private void LoadPermissions()
    {
        List< object > permissionList = FacebookAndroid.getSessionPermissions();

        m_permissions = new List< string >();
        
        foreach ( object permission in permissionList )
            m_permissions.Add(((string) permission));
    }

    private bool HasPermissions()
    {
        return m_permissions.Contains("publish_actions"); 
    }
    
    /// <summary>
    /// Unsubscribes first, then calls Login again; the session is now valid, so the second pass
    /// goes on to the permission check.
    /// </summary>
    private void LoginSuccessful()
    {
        debugs.Add("[FacebookHandler] LoginSuccessful");
        FacebookManager.sessionOpenedEvent -= LoginSuccessful;
        FacebookManager.loginFailedEvent -= LoginFailed;

        Login();
    }

    /// <summary>
    /// Plugin-facing overload. It clears both session subscriptions before the parameterless
    /// LoginFailed resets TryingToLogin and raises OnLoginFailed.
    /// </summary>
    private void LoginFailed(P31Error error)
    {
        debugs.Add("[FacebookHandler] LoginFailed");
        FacebookManager.sessionOpenedEvent -= LoginSuccessful;
        FacebookManager.loginFailedEvent -= LoginFailed;

        LoginFailed();
    }

    /// <summary>
    /// First step of the sync chain; the player's id and name arrive in GetInfo.
    /// </summary>
    private void GetFacebookInfo()
    {
        debugs.Add("[FacebookHandler] GetFacebookInfo]");

        Facebook.instance.getMe(GetInfo);

    }
    // Prepare the info to use
    private void GetInfo(string error, FacebookMeResult result) 
    {
        // A getMe error raises OnFinishGetMyData right away, with no backend sync, friends fetch
        // or photo download.
        debugs.Add("[FacebookHandler] GetInfo - Error: " + (error != null) + "]");
		if( error != null ) 
        {
            debugs.Add("Get info error");
            FinishData();
        }
		else 
        {
			debugs.Add("Get info success");
            debugs.Add("[FacebookHandler] " + result.id + " - " + result.name + "]");
            // The player's entry is appended here and is read as m_fbFriendData[0] everywhere
            // else, so the list must be empty before this call for that index to hold this player.
            FacebookFriendData newFacebookFriendData = new FacebookFriendData();
            newFacebookFriendData.m_id = result.id;
            newFacebookFriendData.m_name = result.name;
            PlayerDataController.Instance.SetPlayerName(newFacebookFriendData.m_name);
            m_fbFriendData.Add(newFacebookFriendData);
            if (m_fbFriendData != null && m_fbFriendData.Count > 0)
            {
                Debug.Log("\nmyID: " + m_fbFriendData[0].m_id);
            }

            Debug.Log("\nEND GetInfo");
            // Continues the chain with the backend lookup for the player's own id.
            SetMyParseValues(m_fbFriendData[0].m_id);
		}
    }

    /// <summary>
    /// Linear search equivalent to m_permissions.Contains. It returns false when the list is null
    /// or empty, for example before any login.
    /// </summary>
    public bool CheckPermission(string p_permission)
    {
        bool v_haveThePermission = false;
        if (m_permissions != null && m_permissions.Count > 0)
        {
            foreach (string v_permission in m_permissions)
            {
                if (v_permission.Equals(p_permission))
                {
                    v_haveThePermission = true;
                    break;
                }
            }
        }
        return v_haveThePermission;
    }

    /// <summary>
    /// Uploads only with internet and an open session. It copies the current local state into the
    /// player entry, timestamps it with local time, and reports both progress and per-stage
    /// performances.
    /// </summary>
    public void ReportPlayerProgress()
    {
        bool v_facebookIsLogged = false;
        if (FacebookAndroid.isSessionValid())
        {
            v_facebookIsLogged = true;
        }

        if (InternetReachability && v_facebookIsLogged)
        {
            Debug.Log("\nReportPlayerProgress");
            if (m_fbFriendData != null && m_fbFriendData.Count > 0)
            {
                Debug.Log("!!!!!!!!!!!!! REPORT PLAYER PROGRESS !!!!!!!!!!!!!!!");
                m_fbFriendData[0].m_world = PlayerDataController.Instance.CurrentWorld;
                m_fbFriendData[0].m_stage = PlayerDataController.Instance.CurrentStage;
                m_fbFriendData[0].m_playerLevel = PlayerDataController.Instance.PlayerLevel;
                m_fbFriendData[0].m_playerCurrentXp = PlayerDataController.Instance.CurrentXp;
                m_fbFriendData[0].m_lives = PlayerDataController.Instance.CurrentLives;
                m_fbFriendData[0].m_coins = PlayerDataController.Instance.Coins;
                // Local time, not UTC. The backend date is later passed to
                // GetRestoredLivesOnOpenGame, so both sides of that comparison use this clock.
                DateTime v_date = DateTime.Now;
                m_fbFriendData[0].SetDate(v_date.Year, v_date.Month, v_date.Day, v_date.Hour, v_date.Minute, v_date.Second);

                Debug.Log("\nSetParse: id:" + m_fbFriendData[0].m_id
                    + "\nworld: " + m_fbFriendData[0].m_world
                    + "\nstage: " + m_fbFriendData[0].m_stage
                    + "\nlevel: " + m_fbFriendData[0].m_playerLevel
                    + "\nxp: " + m_fbFriendData[0].m_playerCurrentXp
                    + "\nlives: " + m_fbFriendData[0].m_lives);

                Debug.Log("ReportPlayerProgress : m_fbFriendData[0]\n" + m_fbFriendData[0]);

                // The upload record is built from the player entry just refreshed, so what is sent
                // matches what m_fbFriendData[0] holds afterward.
                FacebookData v_data = new FacebookData(m_fbFriendData[0].m_id, m_fbFriendData[0].m_world, m_fbFriendData[0].m_stage, m_fbFriendData[0].m_playerLevel, 
                    m_fbFriendData[0].m_playerCurrentXp, m_fbFriendData[0].m_lives, m_fbFriendData[0].m_coins );
                v_data.SetDate(m_fbFriendData[0].m_date.Year, m_fbFriendData[0].m_date.Month, m_fbFriendData[0].m_date.Day, m_fbFriendData[0].m_date.Hour, m_fbFriendData[0].m_date.Minute, m_fbFriendData[0].m_date.Second);

                Debug.Log("ReportPlayerProgress : v_data\n" + v_data);

                ParseWrapper.ReportPogress(v_data);
                ParseWrapper.ReportGamePerformances(v_data, PlayerDataController.Instance.PlayerPerformances);
            }
        }
    }

    /// <summary>
    /// Needs an open session, the publish_actions permission and internet; otherwise OnShareFailed
    /// fires at once. With permission but no player entry or a null friend, nothing is posted and
    /// no event is raised.
    /// </summary>
    public void ShareBestedFriend( FacebookFriendData p_friend )
    {
        bool v_allowedToPublish = false;
        if (FacebookAndroid.isSessionValid())
        {
            v_allowedToPublish = CheckPermission("publish_actions");
        }
        
        Debug.Log("[FB SHARE] FacebookHandler CanShare = " + v_allowedToPublish);
        Debug.Log("[FB SHARE] FacebookHandler InternetReachability = " + InternetReachability);

        if (v_allowedToPublish && InternetReachability)
        {            
            Debug.Log("[FB SHARE] FacebookHandler fbFriendData = " + m_fbFriendData);
            Debug.Log("[FB SHARE] FacebookHandler fbFriendData Count = " + m_fbFriendData.Count);
            Debug.Log("[FB SHARE] FacebookHandler p_friend = " + p_friend);

            if (m_fbFriendData != null && m_fbFriendData.Count > 0 && p_friend != null)
            {
                // For example, a 1200-point player besting a friend with 900 produces "{player
                // name} - 1200 pts - bested {friend name} - 900 pts - score".
                string v_scoreMessage = string.Format("{0} - {1} pts - bested {2} - {3} pts - score",
                    m_fbFriendData[0].m_name, PlayerDataController.Instance.GetTotalScore(), p_friend.m_name, p_friend.GetTotalScore());

                Debug.Log("[FB SHARE] FacebookHandler OnShareBegin");
                if (OnShareBegin != null)
                    OnShareBegin();

                Facebook.instance.postMessage(v_scoreMessage, this.ShareBestedFriendCallBack);
            }
        }
		else
        {
            Debug.Log("[FB SHARE] FacebookHandler OnShareFailed");
            if (OnShareFailed != null)
                OnShareFailed();
        }
    }

    
    
    //fb::Test----
    public void TestShare()
    {
        // m_sharing blocks a second test post until ShareBestedFriendCallBack clears it. Each post
        // gets the next counter value, so messages are "testuser_0", "testuser_1" and so on.
        if (!m_sharing)
        {
            m_sharing = true;

            Facebook.instance.postMessage("testuser_" + m_messageCounter, this.ShareBestedFriendCallBack);
            m_messageCounter++;
        }
    }
    private int m_messageCounter = 0;
    //fb::----Test

    private void ShareBestedFriendCallBack(string error, object result)
    {
		// Shared by ShareBestedFriend and TestShare; a non-null error string decides failure,
		// whatever result holds.
		if( error != null )
        {
            Debug.Log("error: " + error);
            if (OnShareFailed != null)
                OnShareFailed();
        }
		else 
        {
			Utils.logObject( result );
            Debug.Log(" object: " + result.ToString());
            if (OnShareSuccessful != null)
                OnShareSuccessful();
		}

        // Cleared on both outcomes, so TestShare can post again after any reply.
        m_sharing = false;
    }

    private void SetMyParseValues(string p_id)
    {
        debugs.Add("SetMyParseValues: id: " + p_id);
        
		// Queries with a one-id list; the callback still searches the results for that id instead
		// of assuming the first entry.
		ParseWrapper.QueryProgress_Method2( new List<string>(new string[] { p_id }), SetMyParseValuesCallBack );
    }

    // Prepare the Stats Data
    private void SetMyParseValuesCallBack(List<FacebookData> p_myValues)
    {
        debugs.Add("\nSetMyParseValuesCallBack");
        // No record for this id is treated like a new player: the local data is uploaded through
        // OnSolveSyncConflict(false).
        if (p_myValues != null && p_myValues.Count > 0)
        {
            Debug.Log("\np_myValues.Count: " + p_myValues.Count);
            bool v_isMe = false;
            int v_myID = -1;
            for (int i = 0; i < p_myValues.Count && !v_isMe; i++)
            {
                if (p_myValues[i].id == m_fbFriendData[0].m_id)
                {
                    v_isMe = true;
                    v_myID = i;
                }
            }
            if(v_isMe && v_myID != -1)
            {
                Debug.Log("\nv_isMe: true");

                // The player entry now holds the backend values. If the local data wins,
                // ReportPlayerProgress overwrites them from PlayerDataController before uploading.
                m_fbFriendData[0].m_world = p_myValues[v_myID].world;
                m_fbFriendData[0].m_stage = p_myValues[v_myID].stage;
                m_fbFriendData[0].m_playerLevel = p_myValues[v_myID].level;
                m_fbFriendData[0].m_playerCurrentXp = p_myValues[v_myID].currentXp;
                m_fbFriendData[0].m_lives = p_myValues[v_myID].lives;
                m_fbFriendData[0].m_coins = p_myValues[v_myID].coins;
                m_fbFriendData[0].m_date = p_myValues[v_myID].GetDate();

                if (HaveLocalSave)
                {
                    Debug.Log("\nHaveLocalSave: " + HaveLocalSave);

                    // Lives that would have regenerated since the backend timestamp are added
                    // before comparing, e.g. 2 saved lives plus 3 restored with MaxLives 5 gives
                    // 5, so regeneration alone does not raise a conflict; the player entry takes
                    // them too, so choosing the backend keeps them.
                    int v_restoredLives = PlayerDataController.Instance.GetRestoredLivesOnOpenGame(p_myValues[v_myID].GetDate());

                    //pega as vidas que pararam de ser regeneradas e põe
                    p_myValues[v_myID].lives = Mathf.Clamp(p_myValues[v_myID].lives + v_restoredLives, 0, PlayerDataController.Instance.MaxLives);
                    m_fbFriendData[0].m_lives = p_myValues[v_myID].lives;

                    // Both snapshots cover level, xp, world, stage, lives and coins; the backend
                    // one already includes the regenerated lives.
                    ValuesToCompare v_valuesParseToCompare = new ValuesToCompare(p_myValues[v_myID].level,
                        p_myValues[v_myID].currentXp, p_myValues[v_myID].world, p_myValues[v_myID].stage, p_myValues[v_myID].lives, p_myValues[v_myID].coins);
                    ValuesToCompare v_valuesDataToCompare = new ValuesToCompare(PlayerDataController.Instance.PlayerLevel,
                        PlayerDataController.Instance.CurrentXp, PlayerDataController.Instance.CurrentWorld, PlayerDataController.Instance.CurrentStage, PlayerDataController.Instance.CurrentLives, PlayerDataController.Instance.Coins);

                    // Resolves to the static two-argument overload declared in ValuesToCompare,
                    // which compares xp with a 0.1 tolerance and the other fields exactly.
                    bool v_equals = ValuesToCompare.Equals(v_valuesParseToCompare, v_valuesDataToCompare);
                    if (v_equals)
                    {
                        Debug.Log("\nv_equals");
                        // Equal data needs no copy, so the local side is uploaded, which also
                        // refreshes the backend timestamp.
                        OnSolveSyncConflict(false);
                    }
                    else if (OnSyncConflict != null)
                    {
                        Debug.Log("\nThrow the SyncConflict event");
                        // The chain pauses here until the subscriber's choice comes back through
                        // UISyncConflictPopUp.OnSolveSyncConflict.
                        OnSyncConflict(v_valuesDataToCompare, v_valuesParseToCompare);
                    }
                    else
                    {
                        // Nobody handles the conflict, so the backend record is taken without
                        // asking.
                        OnSolveSyncConflict(true);
                    }
                }
                else //havent local save
                {
                    Debug.Log("\nHaveLocalSave: " + HaveLocalSave);
                    Debug.Log("havent local save, take it from parse");
                    // A device with no local save adopts the backend record whole.
                    OnSolveSyncConflict(true);
                }
            }
            else
            {
                Debug.Log("\nv_isMe: false");
                OnSolveSyncConflict(false);
            }
        }
        else
        {
            Debug.Log("\np_myValues == null");
            OnSolveSyncConflict(false);
        }
    }

    /// <summary>
    /// Entry point for both automatic decisions and the popup's answer. true copies the backend
    /// values held in m_fbFriendData[0] into PlayerDataController and then loads performances;
    /// false uploads local progress. Both paths end by fetching friends.
    /// </summary>
    private void OnSolveSyncConflict(bool p_copyParseToLocalData)
    {
        debugs.Add("OnSolveSyncConflict: " + p_copyParseToLocalData);
        //1 - copiar os dados do parse pro local save
        if (p_copyParseToLocalData)
        {
            Debug.Log("\nSetParse: id:" + m_fbFriendData[0].m_id
                + "\nworld: " + m_fbFriendData[0].m_world
                + "\nstage: " + m_fbFriendData[0].m_stage
                + "\nlevel: " + m_fbFriendData[0].m_playerLevel
                + "\nxp: " + m_fbFriendData[0].m_playerCurrentXp
                        );

            Debug.Log("p_copyParseToLocalData == true\n" + m_fbFriendData[0]);

            PlayerDataController.Instance.SetCurrentWorld(m_fbFriendData[0].m_world);
            PlayerDataController.Instance.SetCurrentStage(m_fbFriendData[0].m_stage);
            PlayerDataController.Instance.SetPlayerLevel(m_fbFriendData[0].m_playerLevel);
            PlayerDataController.Instance.SetCurrentXp(m_fbFriendData[0].m_playerCurrentXp);
            // Lives and coins go through the Raw setters, unlike world, stage, level and xp.
            PlayerDataController.Instance.SetLivesRaw(m_fbFriendData[0].m_lives);

            Debug.Log("Antes PlayerDataController.Instance.Coins: " + PlayerDataController.Instance.Coins);
            Debug.Log("Antes m_fbFriendData[0].m_coins: " + m_fbFriendData[0].m_coins);
            PlayerDataController.Instance.SetCoinsRaw( m_fbFriendData[0].m_coins );
            Debug.Log("Depois m_fbFriendData[0].m_coins: " + m_fbFriendData[0].m_coins);
            Debug.Log("Depois PlayerDataController.Instance.Coins: " + PlayerDataController.Instance.Coins);

            //pega os dados de acima
            QueryGamePerformances();
        }
        //2 - copiar os dados locais pro parse
        else
        {
            // Refreshes m_fbFriendData[0] from local data before it is logged and before the
            // friends fetch, replacing the backend values loaded in SetMyParseValuesCallBack.
            ReportPlayerProgress();

            Debug.Log("\nhavent previous parse values");
            Debug.Log("\nSetParse: id:" + m_fbFriendData[0].m_id
                + "\nworld: " + m_fbFriendData[0].m_world
                + "\nstage: " + m_fbFriendData[0].m_stage);

            Debug.Log("p_copyParseToLocalData == false\n" + m_fbFriendData[0]);
            UpdateMyFriends();
        }
    }
    /// <summary>
    /// With no player entry, no query is made and the chain stops without fetching friends or
    /// raising OnFinishGetMyData.
    /// </summary>
    private void QueryGamePerformances()
    {
        if (m_fbFriendData != null && m_fbFriendData.Count > 0)
        {
            Debug.Log("\nQueryPlayerProgress");
            ParseWrapper.QueryGamePerformances_Method2( m_fbFriendData[0].m_id, QueryGamePerformancesCallBack );
        }
    }
    private void QueryGamePerformancesCallBack( List< string > p_callBack )
    {
        Debug.Log("\nQueryGamePerformancesCallBack");
        if (p_callBack != null && p_callBack.Count > 0)
        {
            Debug.Log("\nvalid p_callBack");
            Debug.Log("\n" + p_callBack[0] );

            // Only the first returned string is used; it is parsed into the full per-stage list
            // that replaces the local performances.
            List<PlayerPerformance> v_parsePerformances = PlayerDataController.Instance.StringToPlayerPerformance(p_callBack[0]);
            PlayerDataController.Instance.SetAllStagePerformances(v_parsePerformances);
        }

        //agora que os dados foram todos baixados do parse, precisamos verificar se o player esta travado, se estiver destrava ele nas fases anteriores se precisar
        string v_firstEmptyPerformanceStage = "-1";
        // "-1" marks "no empty performance found"; stage and world are set together, so both stay
        // "-1" or both hold names.
        string v_firstEmptyPerformanceWorld = "-1"; 

        // The first empty entry, in PlayerPerformances order, becomes the current stage and world,
        // moving the player to the earliest stage with no recorded performance.
        foreach (PlayerPerformance v_performance in PlayerDataController.Instance.PlayerPerformances)
        {
            if (v_performance.EmptyPerformance)
            {
                v_firstEmptyPerformanceStage = v_performance.StageArchiveName;
                v_firstEmptyPerformanceWorld = v_performance.WorldName;
                break;
            }
        }

        if (v_firstEmptyPerformanceStage != "-1" && v_firstEmptyPerformanceWorld != "-1")
        {
            int v_stageByName = WorldContainer.Instance.GetStageByName(v_firstEmptyPerformanceStage);
            int v_worldByName = WorldContainer.Instance.GetWorldByName(v_firstEmptyPerformanceWorld);
            PlayerDataController.Instance.SetCurrentStage(v_stageByName);
            PlayerDataController.Instance.SetCurrentWorld(v_worldByName);
        }

        //atualiza os dados existentes, pois o update_my_friends nao toca PlayerDataController.Instance.Coins, assim a moeda do player iria desaparecer
        ReportOnlyProgress();

        // Runs even when the callback returned nothing, so the friends fetch continues after an
        // empty performance reply.
        UpdateMyFriends();
    }
    private void UpdateMyFriends()
    {
        debugs.Add("\nUpdateMyFriends");

        // Shared by both branches of OnSolveSyncConflict; results arrive in GetFriendsSuccess.
        Facebook.instance.getFriends( GetFriendsSuccess );
    }

    //Facebook friends list
    private void GetFriendsSuccess( string error, FacebookFriendsResult friendsList )
    {
        // On error the player still gets OnFinishGetMyData and a photo download of the player
        // only.
        debugs.Add("Get friends success");
		if( error != null ) 
        {
            debugs.Add("ERRO ao receber lista de amigos do facebook.");
            Debug.LogError(error);
            FinishData();
            InitOnlyPlayerPhotoDownload();
        }
		else 
        {
            //Remove all friends members
            if (m_fbFriendData != null && m_fbFriendData.Count > 1)
            {
                // Keeps only the player entry, so repeated syncs rebuild the friend section
                // instead of appending duplicates.
                m_fbFriendData.RemoveRange(1, m_fbFriendData.Count - 1);
            }

            //fill data with the facebook friends
            if (friendsList != null && friendsList.data != null && friendsList.data.Count > 0)
            {
                Debug.Log("fill the facebook friends list");   
                foreach (FacebookFriend friend in friendsList.data)
                {
                    Debug.Log("\nMYfriendId: " + friend.id  + "\nfriendName: " + friend.name);

                    FacebookFriendData v_friend = new FacebookFriendData();
                    v_friend.m_id = friend.id;
                    v_friend.m_name = friend.name;
                    m_fbFriendData.Add(v_friend);
                }

                // Friends were just added, so their backend progress is requested next; friends
                // without a record are pruned in the callback.
                GetFriendsParseValues();                
            }
            else
            {
                Debug.Log("GetFriendsSuccess: If havent friends in facebook");
                FinishData();
                InitOnlyPlayerPhotoDownload();
            }
		}
    }
    private void GetFriendsParseValues()
    {
        Debug.Log("\nGetFriendsParseValues");

        List<string> v_friendsIds = new List<string>();
        // Starts at 1 so the player's own id is not queried again; null entries are skipped.
        for (int i = 1; i < m_fbFriendData.Count; i++) 
        {
            if (m_fbFriendData[i] != null)
            {
                v_friendsIds.Add(m_fbFriendData[i].m_id);
            }
        }

        Debug.Log("\nv_friendsIds: " + v_friendsIds.Count);

        if (v_friendsIds != null && v_friendsIds.Count > 0)
        {
			ParseWrapper.QueryProgress_Method2( v_friendsIds, GetFriendsParseValuesCallBack );
        }
        else
        {
            Debug.Log("GetFriendsParseValues: If havent any friends playing");
            FinishData();
            InitOnlyPlayerPhotoDownload();
        }
    }
    /// <summary>
    /// Copies world and stage onto each matching friend, then removes friends with no backend
    /// record. For friends A, B, C with records only for A and C, the list becomes [player, A, C].
    /// </summary>
    private void GetFriendsParseValuesCallBack(List<FacebookData> p_friendsValues)
    {
        Debug.Log("\nGetFriendsParseValuesCallBack");
        if(p_friendsValues != null && p_friendsValues.Count > 0)
        {
            Debug.Log("\nSET FRIENDS PARSE VALUES");

            List<FacebookFriendData> v_friendsToRemove = new List<FacebookFriendData>();
            bool v_haveThisFriend = false;
            // Each friend is matched by a linear scan of all results, so the cost is friends times
            // records.
            for (int i = 1; i < m_fbFriendData.Count; i++)
            {
                foreach (FacebookData v_friendsParseValue in p_friendsValues)
                {
                    if (m_fbFriendData[i].m_id == v_friendsParseValue.id)
                    {
                        m_fbFriendData[i].m_world = v_friendsParseValue.world;
                        m_fbFriendData[i].m_stage = v_friendsParseValue.stage;
                        v_haveThisFriend = true;
                        break;
                    }                                        
                }
                if (v_haveThisFriend)
                {
                    v_haveThisFriend = false;
                }
                else
                {
                    v_friendsToRemove.Add(m_fbFriendData[i]);
                }
            }
            // Removal happens after the index loop, because removing inside it would shift later
            // entries and skip some friends.
            foreach (FacebookFriendData v_friendToRemove in v_friendsToRemove)
            {
                m_fbFriendData.Remove(v_friendToRemove);
            }
            Debug.Log("\nm_fbFriendDataCount: " + m_fbFriendData.Count);
            
            QueryFriendsGamePerformances();
        }
        else
        {
            Debug.Log("\nHavent Friends");
            FinishData();
            InitOnlyPlayerPhotoDownload();
        }
    }
    private void QueryFriendsGamePerformances()
    {
        if (m_fbFriendData != null && m_fbFriendData.Count > 0)
        {
            Debug.Log("\nQueryFriendsGamePerformances");

            // Built in list order from index 1, which the callback depends on when it maps results
            // back by position.
            List<string> v_setOfIds = new List<string>();
            for (int i = 1; i < m_fbFriendData.Count; i++)
            {
                v_setOfIds.Add(m_fbFriendData[i].m_id);
            }

            // The callback matches results to friends by position: entry i goes to
            // m_fbFriendData[i + 1], so Method3 returns them in the order of v_setOfIds.
            ParseWrapper.QueryGamePerformances_Method3( v_setOfIds, QueryFriendsGamePerformancesCallBack );
        }
    }
    /// <summary>
    /// Result i belongs to m_fbFriendData[i + 1]. Empty strings and indexes past the list are
    /// skipped, so those friends keep their previous m_performances.
    /// </summary>
    private void QueryFriendsGamePerformancesCallBack(List<string> p_callBack)
    {
        Debug.Log("\nQueryFriendsGamePerformancesCallBack");
        if (p_callBack != null && p_callBack.Count > 0)
        {
            Debug.Log("\nvalid p_callBack");
            Debug.Log("\n" + p_callBack);

            for (int i = 0; i < p_callBack.Count; i++)
            {
                if (p_callBack[i] != null && p_callBack[i].Length > 0 && i + 1 < m_fbFriendData.Count)
                {
                    List<PlayerPerformance> v_parsePerformances = PlayerDataController.Instance.StringToPlayerPerformance(p_callBack[i]);
                    int v_friendIndex = i + 1; //1 porque 0 é o m_fbFriendData[0] que é o player
                    m_fbFriendData[v_friendIndex].m_performances = v_parsePerformances;
                }
            }
        }
        // OnFinishGetMyData fires before photos arrive, so its subscribers see names and progress
        // but may see m_photo still unset.
        FinishData();
        InitPhotosDownload();
    }
    //------------

    //Download Photos
    private void InitOnlyPlayerPhotoDownload()
    {
        // With a non-empty list it trims to the player entry and fetches only index 0.
        // StoreFBPhoto then stops, because the incremented index equals the count of one.
        m_photosDownloaded = 0;

        if (m_photosDownloaded < m_fbFriendData.Count)
        {
            //Remove all friends members (we only download the player photo)
            if (m_fbFriendData != null && m_fbFriendData.Count > 1)
            {
                m_fbFriendData.RemoveRange(1, m_fbFriendData.Count - 1);
            }
            Facebook.instance.fetchProfileImageForUserId(m_fbFriendData[m_photosDownloaded].m_id, this.StoreFBPhoto);
        }
    }
    /// <summary>
    /// Starts the photo chain at index 0; StoreFBPhoto requests each next index after storing the
    /// current one, so photos arrive in list order.
    /// </summary>
    private void InitPhotosDownload()
    {
        m_photosDownloaded = 0;

        if (m_photosDownloaded < m_fbFriendData.Count)
        {
            Debug.Log("line--: " + m_fbFriendData[m_photosDownloaded]);
            Facebook.instance.fetchProfileImageForUserId(m_fbFriendData[m_photosDownloaded].m_id, this.StoreFBPhoto);
            Debug.Log("line++: " + m_fbFriendData[m_photosDownloaded]);
        }
    }   
    /// <summary>
    /// Stores the texture at m_photosDownloaded, then advances. The next fetch passes the
    /// OnFacebookPictureDownloaded event as its callback, which calls this method, since Awake
    /// subscribed it, along with any other subscribers.
    /// </summary>
    private void StoreFBPhoto(Texture2D fbTexture)
    {
        Debug.Log("Try to Download FB Photo");
        if (fbTexture == null)
        {
            Debug.Log("It is a null texture");
            m_fbFriendData[m_photosDownloaded].m_photo = null;
        }
        else
        {
            Debug.Log("Photos index downloaded: " + m_photosDownloaded);
            Debug.Log("set photo: " + m_fbFriendData[m_photosDownloaded]);
            m_fbFriendData[m_photosDownloaded].m_photo = ConvertFBTexture(fbTexture);

            // Index 0 is the player, so only that photo is also saved as PNG bytes in player data.
            if(m_photosDownloaded == 0)// I'm the player
            {
                Texture2D nativeTexture = (Texture2D)m_fbFriendData[m_photosDownloaded].m_photo;
                PlayerDataController.Instance.SetPlayerPhoto(nativeTexture.EncodeToPNG());
            }
        }
        Debug.Log("Photos index downloaded 2: " + m_photosDownloaded);

        // The chain ends once the index reaches the list count, for example after three calls for
        // [player, A, B].
        m_photosDownloaded++;
        if (m_photosDownloaded < m_fbFriendData.Count)
        {
            Facebook.instance.fetchProfileImageForUserId(m_fbFriendData[m_photosDownloaded].m_id, OnFacebookPictureDownloaded);
        }
    }
    //------------

    private void OnChangeLives(int p_lives)
    {
        // Lives and coins changes trigger the lighter upload without per-stage performances; the
        // new value itself is not used, since ReportOnlyProgress re-reads PlayerDataController.
        ReportOnlyProgress();
    }
    private void OnChangeCoins(int p_coins)
    {
        ReportOnlyProgress();
    }
    /// <summary>
    /// Same snapshot and upload as ReportPlayerProgress minus ReportGamePerformances. It also
    /// refuses to run without a player entry, so changes before login send nothing.
    /// </summary>
    private void ReportOnlyProgress()
    {
        bool v_facebookIsLogged = false;
        if (FacebookAndroid.isSessionValid())
        {
            v_facebookIsLogged = true;
        }

        if (InternetReachability && v_facebookIsLogged && m_fbFriendData != null && m_fbFriendData.Count > 0)
        {
            Debug.Log("!!!!!!!!!!!!! REPORT ONLY PROGRESS !!!!!!!!!!!!!!!");
            m_fbFriendData[0].m_world = PlayerDataController.Instance.CurrentWorld;
            m_fbFriendData[0].m_stage = PlayerDataController.Instance.CurrentStage;
            m_fbFriendData[0].m_playerLevel = PlayerDataController.Instance.PlayerLevel;
            m_fbFriendData[0].m_playerCurrentXp = PlayerDataController.Instance.CurrentXp;
            m_fbFriendData[0].m_lives = PlayerDataController.Instance.CurrentLives;
            m_fbFriendData[0].m_coins = PlayerDataController.Instance.Coins;
            DateTime v_date = DateTime.Now;
            m_fbFriendData[0].SetDate(v_date.Year, v_date.Month, v_date.Day, v_date.Hour, v_date.Minute, v_date.Second);

            Debug.Log("ReportPlayerProgress : m_fbFriendData[0]\n" + m_fbFriendData[0]);

            FacebookData v_data = new FacebookData(m_fbFriendData[0].m_id, m_fbFriendData[0].m_world, m_fbFriendData[0].m_stage, m_fbFriendData[0].m_playerLevel,
                m_fbFriendData[0].m_playerCurrentXp, m_fbFriendData[0].m_lives, m_fbFriendData[0].m_coins);
            v_data.SetDate(m_fbFriendData[0].m_date.Year, m_fbFriendData[0].m_date.Month, m_fbFriendData[0].m_date.Day, m_fbFriendData[0].m_date.Hour, m_fbFriendData[0].m_date.Minute, m_fbFriendData[0].m_date.Second);

            Debug.Log("ReportPlayerProgress : v_data\n" + v_data);

            ParseWrapper.ReportPogress(v_data);
        }
    }

    /// <summary>
    /// CheckAlreadyBested runs before subscribers are told the data is ready, so m_alreadyBested is
    /// current when they read it.
    /// </summary>
    private void FinishData()
    {
        CheckAlreadyBested();

        if (OnFinishGetMyData != null)
            OnFinishGetMyData();
    }

    /// <summary>
    /// Compares friends by world first, then stage. With the player at world 2, stage 3, a friend
    /// at world 1 or at world 2 stage 1 is bested; one at world 2 stage 3 or at world 3 is not.
    /// </summary>
    private void CheckAlreadyBested()
    {
        if (m_fbFriendData != null && m_fbFriendData.Count > 1)
        {
            for (int i = 1; i < m_fbFriendData.Count; i++)
            {
                if (m_fbFriendData[i].m_world < PlayerDataController.Instance.CurrentWorld)
                {
                    m_fbFriendData[i].m_alreadyBested = true;
                }
                else if (m_fbFriendData[i].m_world == PlayerDataController.Instance.CurrentWorld)
                {
                    if (m_fbFriendData[i].m_stage < PlayerDataController.Instance.CurrentStage)
                    {
                        m_fbFriendData[i].m_alreadyBested = true;
                    }
                    else
                    {
                        m_fbFriendData[i].m_alreadyBested = false;
                    }
                }
                else
                {
                    m_fbFriendData[i].m_alreadyBested = false;
                }
            }
        }
    }

    /// <summary>
    /// Instantiate makes a copy, so the plugin's texture is left unchanged. The copy passed to
    /// TextureScale.Bilinear with 256 by 256 is what gets stored.
    /// </summary>
    private UnityEngine.Texture ConvertFBTexture(Texture2D fbTexture)
    {
        Debug.Log("Resizing texture...");
        Texture2D newTexture = (Texture2D)GameObject.Instantiate(fbTexture);
        TextureScale.Bilinear(newTexture, 256, 256);

        return newTexture;
    }

    /// <summary>
    /// Shared end of every failed login path: it clears TryingToLogin before raising OnLoginFailed.
    /// </summary>
    private void LoginFailed()
    {
        TryingToLogin = false;
        if (OnLoginFailed != null)
            OnLoginFailed();
    }

    /// <summary>
    /// Snapshot of the six fields that decide whether the backend and local saves disagree.
    /// </summary>
    public class ValuesToCompare
    {
        public ValuesToCompare(int p_level, float p_xp, int p_world, int p_stage, int p_lives, int p_coins)
        {
            m_level = p_level;
            m_xp = p_xp;
            m_world = p_world;
            m_stage = p_stage;
            m_lives = p_lives;
            m_coins = p_coins;
        }
        public int m_level;
        public float m_xp;
        public int m_world;
        public int m_stage;
        public int m_lives;
        public int m_coins;
        /// <summary>
        /// xp differences up to 0.1 count as equal (10.05 vs 10.1 match; 10.0 vs 10.2 do not),
        /// absorbing float rounding between the two saves; all other fields must match exactly.
        /// </summary>
        public static bool Equals(ValuesToCompare p_arg1, ValuesToCompare p_arg2)
        {
            if (p_arg1.m_level == p_arg2.m_level && Mathf.Abs(p_arg1.m_xp - p_arg2.m_xp) <= 0.1f && p_arg1.m_world == p_arg2.m_world && p_arg1.m_stage == p_arg2.m_stage && p_arg1.m_lives == p_arg2.m_lives && p_arg1.m_coins == p_arg2.m_coins)
            {
                return true;
            }
            return false;
        }
    }
}
