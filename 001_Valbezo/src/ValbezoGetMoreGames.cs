/*
 * Client for a remote games service with three calls: fetch a list of other games to show, record
 * that this device has played this game, and fetch the games this device has played. Each call
 * posts form fields to the endpoint plus a service name. A coroutine then waits for the reply,
 * decrypts it with EncryptorDecryptor and parses it before invoking the caller's callback. Because
 * this class is not a MonoBehaviour, the coroutines run on a GameObject that Init creates once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class ValbezoGetMoreGames {

    private const string GMGSERVER_ENDPOINT = "https://getmoregames-svc.example/GetMoreGamesEndPoint.svc/";
    private const string GMGSERVER_GMG_SERVICE = "getmoregames";
    private const string GMGSERVER_UPDATE_PLAYER_GAMES_SERVICE = "updateplayergames";
    private const string GMGSERVER_GET_PLAYED_GAMES_SERVICE = "getplayedgames";
    private static ValbezoGetMoreGames _instance;
    private GameObject _coroutinerGameObject;
    private string _gameID;
    private string _endpoint;

    private ValbezoGetMoreGames() { }

    /// <summary>
    /// Created on first access, which also runs Init, so the coroutine host, the game ID and the
    /// endpoint are ready before any call.
    /// </summary>
    public static ValbezoGetMoreGames Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ValbezoGetMoreGames();
                _instance.Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The game ID comes from build config when the key exists and otherwise from a fixed fallback;
    /// the endpoint falls back to the built-in constant only when the config lookup returns null.
    /// </summary>
    private void Init()
    {
        _coroutinerGameObject = new GameObject("ValbezoGetMoreGamesCoroutiner");
        _coroutinerGameObject.AddComponent<WebCoroutiner>();

        if(BuildConfigVariables.Instance.ContainsVariable("valbezo.gameID")){
            _gameID = BuildConfigVariables.Instance.GetVariable("valbezo.gameID");
        }else{
            _gameID = "YetiOnFurry_iOS";
        }
        _endpoint = BuildConfigVariables.Instance.GetVariable("valbezo.getmoregames.endpoint") ?? GMGSERVER_ENDPOINT;
    }

    /// <summary>
    /// Builds a POST request whose form fields are the dictionary entries; WWW starts the request
    /// when it is constructed, and the callback coroutines then wait on it.
    /// </summary>
    private WWW GetWWWFromDict(IDictionary<string, string> dict, string url)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> field in dict)
            form.AddField(field.Key, field.Value);
        return new WWW(url, form);
    }

    public void GetMoreGamesServiceCall(Action<List<BeanGetMoreGames>> callback)
    {

        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("gameID", _gameID);

        WWW www = GetWWWFromDict(dict, _endpoint + GMGSERVER_GMG_SERVICE);

        _coroutinerGameObject.GetComponent<WebCoroutiner>().StartCoroutine(GetMoreGamesCallback(www, callback));
        
    }

    /// <summary>
    /// Calls back with null on a network error and otherwise with a list that may be empty. A reply
    /// that is not a JSON object or has no games array adds nothing, and an entry is skipped unless
    /// it has gameID, pictureURL and link. Each field is turned into a string with ToString.
    /// </summary>
    private IEnumerator GetMoreGamesCallback(WWW www, Action<List<BeanGetMoreGames>> callback)
    {
        yield return www;

        if(www.error != null)
        {
            ValbezoDebug.Log("[ValbezoGetMoreGames] GetMoreGamesCallback Error : " + www.error + " With URL : " + www.url);
            callback(null);
        }else if(www.text != null)
        {
            string decryptedWWWText = EncryptorDecryptor.Instance.DecryptAndBase64(www.text);
            ValbezoDebug.Log("[ValbezoGetMoreGames] GetMoreGamesCallback Result : " + decryptedWWWText);

            List<BeanGetMoreGames> listToReturn = new List<BeanGetMoreGames>();
            Dictionary<string, object> resultAsDictionary = Json.Deserialize(decryptedWWWText) as Dictionary<string, object>;
            
            if (resultAsDictionary != null && resultAsDictionary.ContainsKey("games")) {
                List<object> games = resultAsDictionary["games"] as List<object>;

                if (games != null) {
                    foreach (object game in games) {
                        Dictionary<string, object> gameAsDict = game as Dictionary<string, object>;
                        if (gameAsDict != null && gameAsDict.ContainsKey("gameID") && gameAsDict.ContainsKey("pictureURL") && gameAsDict.ContainsKey("link")) {

                            listToReturn.Add(new BeanGetMoreGames(gameAsDict["gameID"].ToString(), gameAsDict["pictureURL"].ToString(), gameAsDict["link"].ToString()));
                        }
                    }
                }
            }
                        
            callback(listToReturn);
        }
    }

    public void UpdatePlayerGamesServiceCall(Action<bool> callback)
    {

        Dictionary<string, string> dict = new Dictionary<string, string>();

        // The device's unique identifier is sent as the player ID.
        dict.Add("playerID", SystemInfo.deviceUniqueIdentifier);
        dict.Add("gameID", _gameID);

        WWW www = GetWWWFromDict(dict, _endpoint + GMGSERVER_UPDATE_PLAYER_GAMES_SERVICE);

        _coroutinerGameObject.GetComponent<WebCoroutiner>().StartCoroutine(UpdatePlayerGamesCallback(www, callback));

    }

    private IEnumerator UpdatePlayerGamesCallback(WWW www, Action<bool> callback)
    {
        yield return www;

        if (www.error != null)
        {
            ValbezoDebug.Log("[ValbezoGetMoreGames] UpdatePlayerGamesCallback Error : " + www.error + " With URL : " + www.url);
            callback(false);
        }
        else if (www.text != null)
        {
            string decryptedWWWText = EncryptorDecryptor.Instance.DecryptAndBase64(www.text);
            ValbezoDebug.Log("[ValbezoGetMoreGames] GetMoreGamesCallback Result : " + decryptedWWWText);

            // Only the exact decrypted text Update Ok counts as success; any other reply gives
            // false.
            if(decryptedWWWText == "Update Ok")
            {
                callback(true);
            }else
            {
                callback(false);
            }
        }
    }

    public void GetPlayedGamesServiceCall(Action<List<string>> callback)
    {

        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("playerID", SystemInfo.deviceUniqueIdentifier);

        WWW www = GetWWWFromDict(dict, _endpoint + GMGSERVER_GET_PLAYED_GAMES_SERVICE);

        _coroutinerGameObject.GetComponent<WebCoroutiner>().StartCoroutine(GetPlayedGamesCallback(www, callback));

    }

    /// <summary>
    /// Works like GetMoreGamesCallback: null on a network error, otherwise the PlayedGames entries
    /// as strings, or an empty list when that key is missing or is not an array.
    /// </summary>
    private IEnumerator GetPlayedGamesCallback(WWW www, Action<List<string>> callback)
    {
        yield return www;

        if (www.error != null)
        {
            ValbezoDebug.Log("[ValbezoGetMoreGames] GetPlayedGamesCallback Error : " + www.error + " With URL : " + www.url);
            callback(null);
        }
        else if (www.text != null)
        {

            string decryptedWWWText = EncryptorDecryptor.Instance.DecryptAndBase64(www.text);
            ValbezoDebug.Log("[ValbezoGetMoreGames] GetPlayedGamesCallback Result : " + decryptedWWWText);

            List<string> listToReturn = new List<string>();
            Dictionary<string, object> resultAsDictionary = Json.Deserialize(decryptedWWWText) as Dictionary<string, object>;

            if (resultAsDictionary != null && resultAsDictionary.ContainsKey("PlayedGames")) {

                List<object> playedGamesAsObjectList = resultAsDictionary["PlayedGames"] as List<object>;

                if (playedGamesAsObjectList != null) {
                    foreach (object playedGameObject in playedGamesAsObjectList) {

                        listToReturn.Add(playedGameObject.ToString());

                    }
                }
            }
            
            callback(listToReturn);
        }
    }
        
}
