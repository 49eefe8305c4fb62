/*
 * Wraps the game server's HTTP endpoints as static methods that build a CHTTPRequest, send it, and
 * report the parsed JSON reply through a caller-supplied callback. Each method builds its URL by
 * concatenating query values onto StaticValue.HostName, or StaticValue.DataServerAddress for the
 * static JSON files, and passes an anonymous handler that switches on request.State. On Finished
 * the handler deserializes response.DataAsText with Json.NET, calls the callback and returns.
 * Every other state breaks out of the switch and reaches one fallback call with a fixed value such
 * as null, false, 0 or -1. Several methods read the current player from ValueUtility.Instance, and
 * some also answer from local offline data when ValueUtility.Instance.GetOffline is set.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;
using BestHTTP;

public static class PlayerService
{
  /// <summary>
  /// Asks the server for one player by id. The callback receives the deserialized PlayerModel on
  /// Finished and null in any other state.
  /// </summary>
  public static void GetPlayer(int id, Action<PlayerModel> callback)
  {
    // The closure captures this local, so the handler writes into it until the Finished case
    // replaces it with the deserialized player.
    PlayerModel getPlayer = new PlayerModel();
    getPlayer.Name = string.Empty;
    // The query carries the id and the publishing market, e.g. id 7 yields
    // "api/Player/GetPlayer/?PlayerId=7&store=" followed by
    // InitMarketBehavior.Instance.PublishingMarket.
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Player/GetPlayer/?PlayerId=" + id +
      "&store=" + InitMarketBehavior.Instance.PublishingMarket), HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          getPlayer.Name = HTTPRequestStates.Initial.ToString();
          break;
        case HTTPRequestStates.Queued:
          getPlayer.Name = HTTPRequestStates.Queued.ToString();
          break;
        case HTTPRequestStates.Processing:
          getPlayer.Name = HTTPRequestStates.Processing.ToString();
          break;
        // Finished is the only case that returns early; it passes the parsed body without checking
        // response.IsSuccess, so an unsuccessful status still yields whatever Json.NET makes of
        // the body.
        case HTTPRequestStates.Finished:
          getPlayer = JsonConvert.DeserializeObject<PlayerModel>(response.DataAsText);
          callback(getPlayer);
          return;
        case HTTPRequestStates.Error:
          getPlayer.Name = HTTPRequestStates.Error.ToString();
          break;
        case HTTPRequestStates.Aborted:
          getPlayer.Name = HTTPRequestStates.Aborted.ToString();
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          getPlayer.Name = HTTPRequestStates.ConnectionTimedOut.ToString();
          break;
        case HTTPRequestStates.TimedOut:
          getPlayer.Name = HTTPRequestStates.TimedOut.ToString();
          break;
      }

      // Reached from every case except Finished, so the state name written into getPlayer.Name is
      // not what the callback receives.
      callback(null);

    });
    // In offline mode the callback is called at once with OfflineData.Player, before the request
    // is sent; the request still goes out, so the callback can be called a second time when the
    // handler runs.
    if (ValueUtility.Instance.GetOffline)
    {
      callback(OfflineData.Player);
    }
    r.Send();
  }
  /// <summary>
  /// Logs in with a phone and password sent as a JSON POST body, with the market in the query
  /// string. Results reach the callback the same way as in GetPlayer.
  /// </summary>
  public static void Login(string phone, string password, Action<PlayerModel> callback)
  {
    PlayerModel getPlayer = new PlayerModel();
    getPlayer.Name = string.Empty;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Player/Login/?store=" + InitMarketBehavior.Instance.PublishingMarket), HTTPMethods.Post, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          getPlayer.Name = HTTPRequestStates.Initial.ToString();
          break;
        case HTTPRequestStates.Queued:
          getPlayer.Name = HTTPRequestStates.Queued.ToString();
          break;
        case HTTPRequestStates.Processing:
          getPlayer.Name = HTTPRequestStates.Processing.ToString();
          break;
        case HTTPRequestStates.Finished:
          // The parsed player is handed on for any Finished response, whatever its status code.
          getPlayer = JsonConvert.DeserializeObject<PlayerModel>(response.DataAsText);
          callback(getPlayer);
          return;
        case HTTPRequestStates.Error:
          getPlayer.Name = HTTPRequestStates.Error.ToString();
          break;
        case HTTPRequestStates.Aborted:
          getPlayer.Name = HTTPRequestStates.Aborted.ToString();
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          getPlayer.Name = HTTPRequestStates.ConnectionTimedOut.ToString();
          break;
        case HTTPRequestStates.TimedOut:
          getPlayer.Name = HTTPRequestStates.TimedOut.ToString();
          break;
      }

      callback(null);
    });
    // As in GetPlayer, offline mode answers first with OfflineData.Player and still sends the
    // request below.
    if (ValueUtility.Instance.GetOffline)
    {
      callback(OfflineData.Player);
    }
    // The header and RawData must be set before Send, because Send is what transmits the body.
    r.SetHeader("Content-Type", "application/json");
    // Null arguments become empty strings, so the body always has both fields, e.g. phone null and
    // password "x" give {"Phone":"","Password":"x"}.
    r.RawData = JsonConvert.SerializeObject(new { Phone = phone ?? string.Empty, Password = password ?? string.Empty });
    r.Send();
  }
  /// <summary>
  /// PUTs the whole PlayerModel as JSON. The callback gets the boolean the server returns, or false
  /// for a non-success status or any state other than Finished.
  /// </summary>
  internal static void Update(PlayerModel player, Action<bool> callBack)
  {

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/UpdatePlayer/"), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          // Only a success status is parsed; any other status is reported as false rather than
          // deserialized.
          if (response.IsSuccess)
          {
            var result = JsonConvert.DeserializeObject<bool>(response.DataAsText);
            callBack(result);
          }
          else
          {
            callBack(false);
          }
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(false);
    });
    r.SetHeader("Content-Type", "application/json");
    r.RawData = JsonConvert.SerializeObject(player);
    r.Send();
  }
  /// <summary>
  /// Adds coins to the current player, whose id is read from ValueUtility.Instance.GetPlayer when
  /// the URL is built, so a player must already be loaded. The callback gets the integer reply, or
  /// 0 when the request does not finish.
  /// </summary>
  internal static void IncreaseCoin(int coinCount, Action<int> callBack)
  {

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/IncreaseCoin/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId +
      "&coinCount=" + coinCount), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:

          // There is no IsSuccess check here, so the body of any Finished response is parsed as an
          // int.
          var result = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(result);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(0);
    });

    r.Send();
  }


  /// <summary>
  /// Same flow as IncreaseCoin but for gems: the current player's id and the count go in the query
  /// string, the int reply goes to the callback, and 0 is the fallback.
  /// </summary>
  internal static void IncreaseGem(int gemCount, Action<int> callBack)
  {

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/IncreaseGem/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId +
      "&gemCount=" + gemCount), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          var result = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(result);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(0);
    });

    r.Send();
  }

  /// <summary>
  /// Fetches the card list for a player id from the clanapi route. The callback gets the list on a
  /// successful Finished response and null otherwise.
  /// </summary>
  public static void GetCards(int PlayerId, Action<List<CardModel>> callBack)
  {
    List<CardModel> cardList = new List<CardModel>();

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/clanapi/Get/?playerId=" + PlayerId), HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:

          if (response.IsSuccess)
          {
            cardList = JsonConvert.DeserializeObject<List<CardModel>>(response.DataAsText);
            callBack(cardList);
          }
          else
          {
            callBack(null);
          }
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    // In offline mode the current player's CardsFound list is delivered at once; the request below
    // is still sent.
    if (ValueUtility.Instance.GetOffline)
    {
      callBack(ValueUtility.Instance.GetPlayer.CardsFound);
    }
    r.Send();
  }

  /// <summary>
  /// Loads a ConfigViewModel. Optional values go into the query string as they are, without
  /// escaping, so adminId and deviceId must not contain characters such as &amp; or =. With the
  /// defaults and playerId 5 the query ends "&amp;domain=10&amp;adminId=&amp;deviceId=".
  /// </summary>
  internal static void GetConfig(int playerId, Action<ConfigViewModel> callBack, int domain = 10, string adminId = "", string deviceId = "")
  {
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/config/config/?playerId=" + playerId +
      "&store=" + InitMarketBehavior.Instance.PublishingMarket + "&domain=" + domain +
      "&adminId=" + adminId + "&deviceId=" + deviceId
      ), HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          if (response.IsSuccess)
          {
            var result = JsonConvert.DeserializeObject<ConfigViewModel>(response.DataAsText);
            callBack(result);
          }
          else
          {
            callBack(null);
          }
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.Send();
  }
  /// <summary>
  /// Asks the server to create a player in the current market and passes back the int it returns.
  /// </summary>
  public static void CreatePlayer(Action<int> callBack)
  {
    // Starts at -1, and the fallback call below passes this same variable, so any state other than
    // Finished reports -1.
    int player = -1;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/CreatePlayer/?store=" + InitMarketBehavior.Instance.PublishingMarket), HTTPMethods.Post, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          // On Finished the variable is overwritten with the parsed body whatever the status code.
          player = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(player);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(player);
    });
    r.Send();
  }
  /// <summary>
  /// Queries whether a player may send an inbox message to a clan; the callback receives the
  /// server's integer on Finished.
  /// </summary>
  public static void CanSendInboxMessage(int playerId, int clanId, Action<int> callBack)
  {
    int result = -1;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/CanSendInboxMessage/?playerId=" + playerId + "&clanId=" + clanId), HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          result = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(result);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      // Any state other than Finished reports the fixed value 100000 instead of the -1 the local
      // starts with.
      callBack(100000);
    });
    r.Send();
  }
  /// <summary>
  /// Opens a chest by id, player and type with a PUT. The reply is expected as a JSON object with
  /// Item1 (the chest) and Item2 (the cards), which Json.NET maps onto the Tuple.
  /// </summary>
  public static void OpenChest(int ChestId, int playerId, int type, Action<Tuple<ChestModel, List<CardModel>>> callBack)
  {
    var chest = new Tuple<ChestModel, List<CardModel>>(new ChestModel(), new List<CardModel>());

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/OpenChest/?ChestId=" + ChestId +
       "&playerId=" + playerId + "&type=" + type), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          chest = JsonConvert.DeserializeObject<Tuple<ChestModel, List<CardModel>>>(response.DataAsText);
          callBack(chest);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });

    // Unlike GetPlayer, the request is sent before the offline branch, so the offline answer below
    // is delivered after Send returns.
    r.Send();

    // The offline result pairs the chest of the first CurrentWinChests entry whose WinChestModelId
    // equals ChestId with the whole CardsFound list; First throws InvalidOperationException when
    // no entry matches.
    if (ValueUtility.Instance.GetOffline)
    {
      callBack(new Tuple<ChestModel, List<CardModel>>(ValueUtility.Instance.GetPlayer.CurrentWinChests.First(t => t.WinChestModelId == ChestId).Chest, ValueUtility.Instance.GetPlayer.CardsFound));
    }
  }
  /// <summary>
  /// Opens a win chest; the parameter order is playerId then ChestId, the reverse of OpenChest.
  /// Only a success status is parsed, and everything else yields null.
  /// </summary>
  public static void OpenWinChestInSpLoc(int playerId, int ChestId, Action<Tuple<ChestModel, List<CardModel>>> callBack)
  {
    var chest = new Tuple<ChestModel, List<CardModel>>(new ChestModel(), new List<CardModel>());

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/OpenWinChest/?playerId=" + playerId +
       "&ChestId=" + ChestId), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          if (response.IsSuccess)
          {
            chest = JsonConvert.DeserializeObject<Tuple<ChestModel, List<CardModel>>>(response.DataAsText);
            callBack(chest);
          }
          else
          {
            callBack(null);
          }
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.Send();

    // Same offline lookup as OpenChest, run after the request has been sent, and it throws in the
    // same way when ChestId matches no current win chest.
    if (ValueUtility.Instance.GetOffline)
    {
      callBack(new Tuple<ChestModel, List<CardModel>>(ValueUtility.Instance.GetPlayer.CurrentWinChests.First(t => t.WinChestModelId == ChestId).Chest, ValueUtility.Instance.GetPlayer.CardsFound));
    }
  }
  /// <summary>
  /// Opens a free chest. The reply pairs a list of FreeChestModel with the cards, as an Item1/Item2
  /// JSON object.
  /// </summary>
  public static void OpenFreeChest(int ChestId, int playerId, Action<Tuple<List<FreeChestModel>, List<CardModel>>> callBack)
  {
    var chest = new Tuple<List<FreeChestModel>, List<CardModel>>(new List<FreeChestModel>(), new List<CardModel>());

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/OpenFreeChest/?ChestId=" + ChestId +
       "&playerId=" + playerId), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          chest = JsonConvert.DeserializeObject<Tuple<List<FreeChestModel>, List<CardModel>>>(response.DataAsText);
          callBack(chest);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });


    r.Send();

    // The offline answer is a new list holding copies of the references in the player's FreeChests
    // plus one chest from OfflineData.GetFreeChest(). The player's own FreeChests list is not
    // changed, e.g. two existing chests give a list of three.
    if (ValueUtility.Instance.GetOffline)
    {
      List<FreeChestModel> lst = new List<FreeChestModel>();
      lst.AddRange(ValueUtility.Instance.GetPlayer.FreeChests);
      lst.Add(OfflineData.GetFreeChest());
      callBack(new Tuple<List<FreeChestModel>, List<CardModel>>(lst, ValueUtility.Instance.GetPlayer.CardsFound));
    }
  }

  /// <summary>
  /// PUTs a SettingModel as JSON for the current player. The callback gets the int reply, or -1 for
  /// a non-success status or when the request does not finish.
  /// </summary>
  public static void ChangeSettings(SettingModel setting, Action<int> callBack)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/ChangeSetting/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId),
      HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
      {
        switch (request.State)
        {
          case HTTPRequestStates.Initial:
            break;
          case HTTPRequestStates.Queued:
            break;
          case HTTPRequestStates.Processing:
            break;
          case HTTPRequestStates.Finished:

            if (response.IsSuccess)
            {
              var result = JsonConvert.DeserializeObject<int>(response.DataAsText);
              callBack(result);
            }
            else
            {
              callBack(-1);
            }
            return;
          case HTTPRequestStates.Error:
            break;
          case HTTPRequestStates.Aborted:
            break;
          case HTTPRequestStates.ConnectionTimedOut:
            break;
          case HTTPRequestStates.TimedOut:
            break;
        }
        callBack(-1);
      });
    r.SetHeader("Content-Type", "application/json");
    r.RawData = JsonConvert.SerializeObject(setting);
    r.Send();
  }
  /// <summary>
  /// Opens the crown chest for a player. The reply pairs a list of CrownChestModel with the cards.
  /// </summary>
  public static void OpenCrownChest(int playerId, Action<Tuple<List<CrownChestModel>, List<CardModel>>> callBack)
  {
    var chests = new Tuple<List<CrownChestModel>, List<CardModel>>(new List<CrownChestModel>(), new List<CardModel>());

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/OpenCrownChest/?playerId=" + playerId), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          chests = JsonConvert.DeserializeObject<Tuple<List<CrownChestModel>, List<CardModel>>>(response.DataAsText);
          callBack(chests);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });

    // This offline branch runs before Send, like GetPlayer's. It delivers a two-element list: the
    // player's current CrownChest followed by OfflineData.GetCrownChest().
    if (ValueUtility.Instance.GetOffline)
    {
      callBack(new Tuple<List<CrownChestModel>, List<CardModel>>(new List<CrownChestModel>() { ValueUtility.Instance.GetPlayer.CrownChest, OfflineData.GetCrownChest() }, ValueUtility.Instance.GetPlayer.CardsFound));
    }

    r.Send();
  }

  /// <summary>
  /// Adds countCrown crowns for the given player and returns the server's int, or 0 when the
  /// request does not finish. The local's initial -1 is never what the callback receives, since the
  /// fallback passes 0 directly.
  /// </summary>
  public static void IncreaseCrown(int playerId, int countCrown, Action<int> callBack)
  {
    int result = -1;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/IncreaseCrown/?playerId=" + playerId + "&countCrown=" + countCrown), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          result = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(result);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(0);
    });

    r.Send();
  }

  /// <summary>
  /// Starts a win chest identified only by its id; no player id is sent. The callback gets the int
  /// reply, or -1 when the request does not finish.
  /// </summary>
  public static void StartWinChest(int chestId, Action<int> callBack)
  {
    int result = -1;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/StartChest/?id=" + chestId), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          result = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(result);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(-1);
    });

    r.Send();
  }

  /// <summary>
  /// Swaps deck entries by old and new id. The int reply goes to the callback, with -1 as the
  /// fallback.
  /// </summary>
  public static void ChangeBattelDeck(int oldId,int newId, Action<int> callBack)
  {
    int result = -1;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/ChangeBattleDeck/?oldId=" + oldId + "&newId=" + newId),
      HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          result = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(result);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(-1);
    });

    r.Send();
  }

  /// <summary>
  /// Requests an opponent for the player from the battle API. The callback gets the parsed
  /// RTViewModel on Finished and null otherwise; the initial new RTViewModel is never passed out.
  /// </summary>
  public static void GetOpponent(int playerId, Action<RTViewModel> callBack)
  {
    var opponent = new RTViewModel();
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/battle/GetOpponent/?playerId=" + playerId), HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          opponent = JsonConvert.DeserializeObject<RTViewModel>(response.DataAsText);
          callBack(opponent);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.Send();
  }
  /// <summary>
  /// Identical to GetOpponent except for the GetExtremeOpponent route.
  /// </summary>
  public static void GetExtremeOpponent(int playerId, Action<RTViewModel> callBack)
  {
    var opponent = new RTViewModel();
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/battle/GetExtremeOpponent/?playerId=" + playerId), HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          opponent = JsonConvert.DeserializeObject<RTViewModel>(response.DataAsText);
          callBack(opponent);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.Send();
  }
  /// <summary>
  /// Upgrades a card. Concatenating the CardName enum writes its member name, not its numeric
  /// value, into the query string.
  /// </summary>
  public static void UpgradeCard(int playerId, CardName cardName, Action<int> callBack)
  {
    int result = 0;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/UpgradeCard/?playerId=" + playerId + "&cardName=" + cardName),
      HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          result = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(result);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(-1);
    });

    r.Send();
  }
  /// <summary>
  /// Fetches the current player's recent win count for a domain. The result is the parsed int, or
  /// -1 when the request does not finish.
  /// </summary>
  public static void GetLastWins(int domain, Action<int> callBack)
  {
    int lastWins = 0;
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Battle/LastWins/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId +
      "&domain=" + domain), HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          lastWins = JsonConvert.DeserializeObject<int>(response.DataAsText);
          callBack(lastWins);
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(-1);
    });

    r.Send();
  }
  /// <summary>
  /// Reports InitMarketBehavior.Instance.VersionCode for the current player under the query key
  /// "vresion". No result is read and the caller gets no callback.
  /// </summary>
  public static void SendVersion()
  {
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/UpdateVersion/?playerId="
      + ValueUtility.Instance.GetPlayer.PlayerId + "&vresion=" + InitMarketBehavior.Instance.VersionCode), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
      {
        switch (request.State)
        {
          case HTTPRequestStates.Initial:
            break;
          case HTTPRequestStates.Queued:
            break;
          case HTTPRequestStates.Processing:
            break;
          case HTTPRequestStates.Finished:

            break;
          case HTTPRequestStates.Error:
            break;
          case HTTPRequestStates.Aborted:
            break;
          case HTTPRequestStates.ConnectionTimedOut:
            break;
          case HTTPRequestStates.TimedOut:
            break;
        }

      });
    // A JSON content type is declared although RawData is never set, so the PUT carries no body.
    r.SetHeader("Content-Type", "application/json");
    r.Send();
  }

  /// <summary>
  /// POSTs a serialized BattleResult without reporting anything back; the handler ignores every
  /// state.
  /// </summary>
  public static void GameResult(BattleResult battleResult)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/battle/GameResult/"), HTTPMethods.Post, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:


          break;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }

    });
    r.SetHeader("Content-Type", "application/json");
    r.RawData = JsonConvert.SerializeObject(battleResult);
    r.Send();
  }
  /// <summary>
  /// PUTs an EndBattleModel and returns the parsed WinResultModel on a successful Finished
  /// response, null otherwise.
  /// </summary>
  public static void GameOver(EndBattleModel gameOver, Action<WinResultModel> callBack)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/battle/GameOver/"), HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          if (response.IsSuccess)
          {
            WinResultModel winResultModel = JsonConvert.DeserializeObject<WinResultModel>(response.DataAsText);
            callBack(winResultModel);
          }
          else
          {
            callBack(null);
          }
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.SetHeader("Content-Type", "application/json");
    r.RawData = JsonConvert.SerializeObject(gameOver);
    r.Send();
    // The offline reply is a fixed result built after Send: the first of
    // OfflineData.Player.CurrentWinChests (First throws if there are none), 10 gold, +25 trophies
    // for player one and -20 for player two.
    if (ValueUtility.Instance.GetOffline)
    {
      callBack(new WinResultModel()
      {
        WinChest = OfflineData.Player.CurrentWinChests.First(),
        GoldCount = 10,
        POneTrophy = 25,
        PTwoTrophy = -20
      });
    }
  }
  /// <summary>
  /// Reads update.json from the data server. The callback gets the parsed AutoUpdateModel paired
  /// with the local DateTime.Now at which the reply was handled, or null when the request does not
  /// finish.
  /// </summary>
  public static void GetUpdate(Action<Tuple<AutoUpdateModel, DateTime>> callBack)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.DataServerAddress + "update.json"),
      HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          // No IsSuccess check: any Finished reply is parsed.
          var content = JsonConvert.DeserializeObject<AutoUpdateModel>(response.DataAsText);
          callBack(new Tuple<AutoUpdateModel, DateTime>(content, DateTime.Now));

          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.Send(false,false);
  }
  /// <summary>
  /// Loads ExtermeOpp.json from the data server into a dictionary; Json.NET converts the JSON
  /// object's string keys to int keys.
  /// </summary>
  public static void GetExtermeOpp(Action<Dictionary<int, List<int>>> callBack)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.DataServerAddress + "ExtermeOpp.json"),
      HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          if (response.IsSuccess)
          {
            var content = JsonConvert.DeserializeObject<Dictionary<int, List<int>>>(response.DataAsText);
            callBack(content);
          }
          else
          {
            callBack(null);
          }
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.Send(false, false);
  }
  /// <summary>
  /// Loads AttackOpp.json from the data server as a list of Attack. The callback gets null for a
  /// non-success status or a state other than Finished.
  /// </summary>
  public static void GetAttackOpp(Action<List<Attack>> callBack)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.DataServerAddress + "AttackOpp.json"),
      HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
    {
      switch (request.State)
      {
        case HTTPRequestStates.Initial:
          break;
        case HTTPRequestStates.Queued:
          break;
        case HTTPRequestStates.Processing:
          break;
        case HTTPRequestStates.Finished:
          if (response.IsSuccess)
          {
            var content = JsonConvert.DeserializeObject<List<Attack>>(response.DataAsText);
            callBack(content);
          }
          else
          {
            callBack(null);
          }
          return;
        case HTTPRequestStates.Error:
          break;
        case HTTPRequestStates.Aborted:
          break;
        case HTTPRequestStates.ConnectionTimedOut:
          break;
        case HTTPRequestStates.TimedOut:
          break;
      }
      callBack(null);
    });
    r.Send(false, false);
  }
  /// <summary>
  /// Loads ExtrasJson.json from the data server into one ExtrasJson object, with the same success
  /// check and null fallback as GetAttackOpp.
  /// </summary>
  public static void GetExtrasJson(Action<ExtrasJson> callBack)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.DataServerAddress + "ExtrasJson.json"),
     HTTPMethods.Get, delegate(HTTPRequest request, HTTPResponse response)
     {
       switch (request.State)
       {
         case HTTPRequestStates.Initial:
           break;
         case HTTPRequestStates.Queued:
           break;
         case HTTPRequestStates.Processing:
           break;
         case HTTPRequestStates.Finished:
           if (response.IsSuccess)
           {
             var content = JsonConvert.DeserializeObject<ExtrasJson>(response.DataAsText);
             callBack(content);
           }
           else
           {
             callBack(null);
           }
           return;
         case HTTPRequestStates.Error:
           break;
         case HTTPRequestStates.Aborted:
           break;
         case HTTPRequestStates.ConnectionTimedOut:
           break;
         case HTTPRequestStates.TimedOut:
           break;
       }
       callBack(null);
     });
    r.Send(false, false);
  }
  /// <summary>
  /// POSTs the current player's reminder choice. The bool is written with its ToString form, so the
  /// query ends "&amp;never=True" or "&amp;never=False".
  /// </summary>
  public static void Remind(bool never, Action<bool> callBack)
  {
    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/Remind/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId + "&never=" + never),
      HTTPMethods.Post, delegate(HTTPRequest request, HTTPResponse response)
      {
        switch (request.State)
        {
          case HTTPRequestStates.Initial:
            break;
          case HTTPRequestStates.Queued:
            break;
          case HTTPRequestStates.Processing:
            break;
          case HTTPRequestStates.Finished:
            var result = JsonConvert.DeserializeObject<bool>(response.DataAsText);
            callBack(result);
            return;
          case HTTPRequestStates.Error:
            break;
          case HTTPRequestStates.Aborted:
            break;
          case HTTPRequestStates.ConnectionTimedOut:
            break;
          case HTTPRequestStates.TimedOut:
            break;
        }
        // Requests that do not finish report false, the same value as a server reply of false.
        callBack(false);
      });

    r.Send();
  }
  /// <summary>
  /// Resets the current player's season trophies and returns the server's int, or -1 for a
  /// non-success status or when the request does not finish.
  /// </summary>
  public static void ResetSeasonTrophy(Action<int> callBack)
  {

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/ResetSeasonTrophy/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId),
      HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
      {
        switch (request.State)
        {
          case HTTPRequestStates.Initial:
            break;
          case HTTPRequestStates.Queued:
            break;
          case HTTPRequestStates.Processing:
            break;
          case HTTPRequestStates.Finished:
            if (response.IsSuccess)
            {
              var result = JsonConvert.DeserializeObject<int>(response.DataAsText);
              callBack(result);
            }
            else
            {
              callBack(-1);
            }
            return;
          case HTTPRequestStates.Error:
            break;
          case HTTPRequestStates.Aborted:
            break;
          case HTTPRequestStates.ConnectionTimedOut:
            break;
          case HTTPRequestStates.TimedOut:
            break;
        }
        callBack(-1);
      });
    // As in SendVersion, a JSON content type is set with no body.
    r.SetHeader("Content-Type", "application/json");
    r.Send();
  }
  /// <summary>
  /// Marks training as skipped for the current player. The callback gets the bool reply, or false
  /// for a non-success status or when the request does not finish.
  /// </summary>
  public static void SkipTraining(Action<bool> callBack)
  {

    var r = new CHTTPRequest(new Uri(StaticValue.HostName + "api/player/SkipTraining/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId),
      HTTPMethods.Put, delegate(HTTPRequest request, HTTPResponse response)
      {
        switch (request.State)
        {
          case HTTPRequestStates.Initial:
            break;
          case HTTPRequestStates.Queued:
            break;
          case HTTPRequestStates.Processing:
            break;
          case HTTPRequestStates.Finished:
            if (response.IsSuccess)
            {
              var result = JsonConvert.DeserializeObject<bool>(response.DataAsText);
              callBack(result);
            }
            else
            {
              callBack(false);
            }
            return;
          case HTTPRequestStates.Error:
            break;
          case HTTPRequestStates.Aborted:
            break;
          case HTTPRequestStates.ConnectionTimedOut:
            break;
          case HTTPRequestStates.TimedOut:
            break;
        }
        callBack(false);
      });
    r.SetHeader("Content-Type", "application/json");
    r.Send();
  }
}
