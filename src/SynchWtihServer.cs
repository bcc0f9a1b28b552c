/*
 * A MonoBehaviour test harness that drives ParseWrapper calls from inspector checkboxes. Start
 * builds a default PlayerData and a FacebookData snapshot from it. Each Update checks the boolean
 * flags, resets each one to false before acting so a request is sent once per tick, and calls the
 * matching report or query. Results come back through callbacks: a progress query keeps the first
 * FacebookData, and performance queries turn returned strings into PlayerPerformance lists through
 * PlayerDataController.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestParse : MonoBehaviour {

   public bool queryProgress = false;      

    public bool queryGamePerformances = false;
    public bool report = false;
    public bool reportPDATA = false;
    public bool queryFriends = false;

    public int level = 0;
    public float xp = 0;
    public int lives = 0;
    public string fbid = "100000000000001";
    public List<string> friendsId = new List<string>() {
       "100000000000002",
       "100000000000003"
       
    };

    /// <summary>
    /// After Start this refers to the same list as playerData.PlayerPerformances, so a report sends
    /// that list.
    /// </summary>
    public List<PlayerPerformance> pList;
    public PlayerData playerData;  
  /// <summary>
  /// data is the local snapshot sent by report; pData holds the first record returned by a progress
  /// query and is sent only by reportPDATA.
  /// </summary>
  public FacebookData data;
    public FacebookData pData;


    public List<PlayerPerformance> pConvertList;    
    public List<FriendsList> pFriendsConvertList;
    /// <summary>
    /// Wraps one friend's performance list so the list of lists can be serialized and shown in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class FriendsList {
        public List<PlayerPerformance> pFriendsConvertList;
    }

    void Start() {
        playerData = SetInitialPlayerDataValues();
        pList = playerData.PlayerPerformances;          
         // Built once in Start from the initial player data and the inspector's level, xp and
         // lives, so later edits to those fields do not reach reports.
         data = new FacebookData(fbid, playerData.CurrentWorld, playerData.CurrentStage, level, xp, lives, 10);
    }

    void Update() {
        // Does nothing beyond clearing the flag until a progress query callback has set pData.
        if(reportPDATA){
            reportPDATA = false;
            if(pData != null) {
                ParseWrapper.ReportPogress(pData);
            }
        }
        if(report){
            report = false;
            ParseWrapper.ReportPogress( data);
            ParseWrapper.ReportGamePerformances( data, pList);
        }

        if(queryProgress){
            Debug.Log("queryProgress");
            queryProgress = false;
            // Queries only the player's own id; the callback keeps just the first result.
            ParseWrapper.QueryProgress_Method2(new List<string>(){fbid}, QueryProgressCallBack);            
        }
        if(queryGamePerformances){
            queryGamePerformances = false;
            Debug.Log("query");
            ParseWrapper.QueryGamePerformances_Method2(fbid, QueryGamePerformancesCallBack);
        }

        if(queryFriends) {
            queryFriends = false;
            Debug.Log("query");
            // Each non-empty string returned for these ids becomes one FriendsList entry.
            ParseWrapper.QueryGamePerformances_Method3(friendsId, QueryFriendsGamePerformancesCallBack);
        }

    }
    
    private void QueryProgressCallBack(List<FacebookData> p_callback) {
        Debug.Log("QueryProgressCallBack");
        if(p_callback != null && p_callback.Count > 0){
            Debug.Log("p_callback != null");
            pData = p_callback[0];
        } else {
            Debug.Log("p_callback == null");   
        }
    }

    private void QueryGamePerformancesCallBack(List<string> p_callback){

        // Only the first returned string is logged and converted into pConvertList.
        Debug.Log("QueryGamePerformancesCallBack.callback: " + p_callback[0]);
        pConvertList = PlayerDataController.Instance.StringToPlayerPerformance(p_callback[0]);
        
    }

    private PlayerData SetInitialPlayerDataValues()
    {
        PlayerData newPD = new PlayerData
        {
            LastDate = System.DateTime.Now,
            CurrentLives = PlayerDataController.Instance.MaxLives,
            CurrentStage = 1,
            CurrentWorld = 1,
            PlayerPerformances = new List<PlayerPerformance>()
        };
       
        // Builds 6 worlds of 12 levels, 72 entries in all; for i = 1, y = 4 the names are
        // "world_2" and "level2-5".
        for (int i = 0; i < 6; i++)
        {
            int levelCount = 12;
            string world = "world_" + (i + 1);
            // This local string hides the int field of the same name inside this method.
            string level;
            for (int y = 0; y < levelCount; y++)
            {
                level = "level" + (i + 1) + "-" + (y + 1);
                newPD.PlayerPerformances.Add(new PlayerPerformance(world, level));
            }
        }
        return newPD;
    }

    private void QueryFriendsGamePerformancesCallBack(List<string> p_callback) {
        
        // Each conversion replaces this reference, so every FriendsList holds its own list.
        List<PlayerPerformance> pFriendsConvertL = new List<PlayerPerformance>();
        foreach(string learderboard in p_callback) {
            // Null or empty strings are skipped, so the result can have fewer entries than
            // friendsId.
            if(learderboard != null && learderboard.Length > 0) {
                FriendsList fl = new FriendsList();
                
                pFriendsConvertL = PlayerDataController.Instance.StringToPlayerPerformance(learderboard);
                fl.pFriendsConvertList = pFriendsConvertL;
                pFriendsConvertList.Add(fl);
            }
        }
    }
}

public enum CurrentMission
{
  GetCoin,
  DontLoseLife,
  WithoutUsing,
  ItemsCombination,
  NoTraps,
  NoBonus,
  NoPower,
  FightTheBoss,
  Nope
}
public enum UIEditState
{
  Pencil,
  Selector
}
public enum UIManagerState
{
  File,
  GameMode,
  Board,
  Grid
}
