/*
 * Android game center backed by a native Java singleton reached through the bridge. Load and
 * submit calls hand ids and values to the native side, which returns an integer request id; that
 * id and the caller's callback are kept in _requests. Replies come back as JSON strings to the On*
 * handlers, which match the rId to a pending request, remove it, map the native result code, copy
 * remote progress or scores into the shared Achievements and Leaderboards collections, and then
 * invoke the callback. The achievements and leaderboards views share a single pending-callback
 * slot instead of request ids, so only one view can be pending at a time.
 */
using System.Collections.Generic;
using NiceJson;
using UnityEngine;

namespace uxLib.GameCenter
{
    public class uxGameCenter_GP : uxGameCenter
    {

        /// <summary>
        /// Reply keys: rId ties a reply to its pending request, rc carries the native result code,
        /// and data holds an array of objects, each with an oId and an oVal.
        /// </summary>
        private const string JSON_REQUEST_ID_KEY = "rId";
        private const string JSON_DATA_KEY = "data";
        private const string JSON_OBJECT_ID_KEY = "oId";
        private const string JSON_OBJECT_VALUE_KEY = "oVal";
        private const string JSON_TIMESTAMP_KEY = "ts";
        private const string JSON_RANK_KEY = "rank";
        private const string JSON_RESULT_CODE_KEY = "rc";

        /// <summary>
        /// Native result codes; GetResultCode maps any value not listed in its switch, including
        /// -101, to UnknownException.
        /// </summary>
        private const int JSON_RESULT_CODE_OK = 0;
        private const int JSON_RESULT_CODE_FAILED = 1;
        private const int JSON_RESULT_CODE_BUSY = 2;
        private const int JSON_RESULT_CODE_NOT_CONNECTED = -100;
        private const int JSON_RESULT_CODE_INTERNAL_EXCEPTION = -101;

        /// <summary>
        /// Set only in OnServiceConnected from the native isConnected query, and reported through
        /// Ready.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Callback of the open achievements or leaderboards view; while it is non-null, any
        /// further show request is answered with Busy.
        /// </summary>
        private GameCenterEventHandler _showViewCallback;

        /// <summary>
        /// Pending requests keyed by native id; entries are added when a call is issued and removed
        /// when ParseResponse matches the reply. Dictionary.Add throws if the native side reuses an
        /// id that is still pending.
        /// </summary>
        private Dictionary<int, Request> _requests = new Dictionary<int, Request>();

        public uxGameCenter_GP() { }

        protected override void CreateNativeInstance()
        {
            // The AndroidJavaClass is disposed by the using block, while the singleton object it
            // returns is kept in the bridge for every later call.
            using (var jc = new AndroidJavaClass("com.uxlib.gamecenter.uxGameCenter"))
            {
                _bridge.Ptr = jc.CallStatic<AndroidJavaObject>("getInstance");
            }
        }

        protected override void DestroyNativeInstance()
        {
            _bridge.Ptr = null;
        }

        private GameCenterResultCodes GetResultCode(int nativeResultCode)
        {
            // Example: -100 maps to NotAuthenticatedException, 2 to Busy, and an unlisted value
            // such as 7 to UnknownException.
            switch(nativeResultCode)
            {
                case JSON_RESULT_CODE_OK: return GameCenterResultCodes.Ok;
                case JSON_RESULT_CODE_BUSY: return GameCenterResultCodes.Busy;
                case JSON_RESULT_CODE_NOT_CONNECTED: return GameCenterResultCodes.NotAuthenticatedException;
                case JSON_RESULT_CODE_FAILED: return GameCenterResultCodes.Failed;
                default: return GameCenterResultCodes.UnknownException;
            }
        }

        private GameCenterEventArgs CreateEventArgs(JsonNode json)
        {
            // A null reply yields UnknownException, and a reply without rc defaults to 1, which
            // maps to Failed.
            var result = GameCenterResultCodes.UnknownException;

            if(json != null)
            {
                result = GetResultCode(json.GetInt(JSON_RESULT_CODE_KEY, JSON_RESULT_CODE_FAILED));
            }

            return new GameCenterEventArgs(result, null);
        }

        protected override void StartSdkImpl()
        {
            _bridge.Ptr.Call("start");
        }

        protected override bool Supported { get { return true; } }

        protected override bool Ready { get { return _connected; } }

        protected override string PlayerNicknameImpl
        {
            get { return _bridge.Ptr.Call<string>("getPlayerNickname"); }
        }

        public void SignOut()
        {
            // Unlike the other methods, this checks the bridge first, so calling it with no native
            // instance does nothing.
            if (_bridge != null && !_bridge.IsNull) { _bridge.Ptr.Call("signOut");  }
        }

        protected override void LoadAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
        {
            // Only the returned id is kept; the reply whose rId matches it finds the callback
            // through ParseResponse.
            int reqId = _bridge.Ptr.Call<int>("loadAchievements");
            AddRequest(reqId, callback);
        }

        protected override void SubmitAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
        {
            // ids and values are parallel arrays, so values[i] is the local value of the
            // achievement whose id is ids[i].
            int count = achievements.Length;
            string[] ids = new string[count];
            int[] values = new int[count];

            for (int i = 0; i < count; ++i)
            {
                ids[i] = achievements[i].Id;
                values[i] = achievements[i].LocalValue;
            }

            int reqId = _bridge.Ptr.Call<int>("submitAchievements", ids, values);
            AddRequest(reqId, callback);
        }

        protected override void ShowAchievementsImpl(GameCenterEventHandler callback)
        {
            // A view is already pending, so the caller gets Busy at once and the stored callback
            // is left untouched.
            if(_showViewCallback != null)
            {
                if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.Busy, null));
                return;
            }

            // The callback is stored before the native call so that the close handler can find it;
            // no entry is added to _requests for views.
            _showViewCallback = callback;

            _bridge.Ptr.Call<int>("showAchievements");
        }

        protected override void LoadLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
        {
            int count = leaderboards.Length;
            string[] ids = new string[count];

            for (int i = 0; i < count; ++i)
            {
                ids[i] = leaderboards[i].Id;
            }

            // The cast sends the string array as a single Java argument; without it, the array
            // would be spread as the params argument list.
            int reqId = _bridge.Ptr.Call<int>("loadLeaderboards", (object)ids);
            AddRequest(reqId, callback);
        }

        protected override void SubmitLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
        {
            int count = leaderboards.Length;
            string[] ids = new string[count];
            // Scores are long values, matching uxLeaderboard.Score.
            long[] values = new long[count];

            for (int i = 0; i < count; ++i)
            {
                ids[i] = leaderboards[i].Id;
                values[i] = leaderboards[i].Score;
            }

            int reqId = _bridge.Ptr.Call<int>("submitLeaderboards", ids, values);
            AddRequest(reqId, callback);
        }

        protected override void ShowLeaderboardsImpl(GameCenterEventHandler callback)
        {
            if (_showViewCallback != null)
            {
                if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.Busy, null));
                return;
            }

            _showViewCallback = callback;

            _bridge.Ptr.Call<int>("showLeaderboards");
        }

        private bool ParseResponse(string msg, out JsonNode json, out Request req)
        {
            // Returns false for null or empty text, a missing or negative rId, or an id with no
            // pending request. On success the request is removed, so each reply fires its callback
            // only once. For non-empty text, json is still set even when the method returns false.
            req = null;
            json = null;
            req = null;

            if(string.IsNullOrEmpty(msg))
            {
                return false;
            }

            json = JsonNode.ParseJsonString(msg);

            int reqId = json.GetInt(JSON_REQUEST_ID_KEY, -1);

            if (reqId >= 0 && _requests.TryGetValue(reqId, out req))
            {
                _requests.Remove(reqId);
                return true;
            }

            return false;
        }

        private Request AddRequest(int reqId, GameCenterEventHandler callback)
        {
            Request req = new Request();
            req.RequestId = reqId;
            req.Callback = callback;
            _requests.Add(req.RequestId, req);
            return req;
        }

        private void OnServiceConnected(string msg)
        {
            // The message text is ignored; the connection state is queried from the native side.
            _connected = _bridge.Ptr.Call<bool>("isConnected");
        }

        private void OnAchievementsReceived(string msg)
        {
            UpdateAchievements(msg);
        }

        private void OnAchievementsSubmitted(string msg)
        {
            UpdateAchievements(msg);
        }

        /// <summary>
        /// Example: reply {rId:3, rc:0, data:[{oId:"a", oVal:5}]} with request 3 pending sets the
        /// remote progress of achievement "a" to 5 and then calls the callback. Unknown ids are
        /// skipped, and on failure the callback still receives the failing args.
        /// </summary>
        private void UpdateAchievements(string msg)
        {
            JsonNode json;
            Request req;

            if(!ParseResponse(msg, out json, out req))
            {
                return;
            }

            GameCenterEventArgs args = CreateEventArgs(json);

            JsonArray data = json.GetArray(JSON_DATA_KEY);

            if (args.IsSucceeded && data != null)
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    // Each data entry must carry oId as a string and oVal as an integer for these
                    // casts.
                    string id = (string)data[i][JSON_OBJECT_ID_KEY];
                    int value = (int)data[i][JSON_OBJECT_VALUE_KEY];

                    uxAchievement achievement = Achievements.Find(id);
                    if (achievement != null)
                    {
                        achievement.SetProgress(SyncDataSource.Remote, value);
                    }
                }
            }

            // The callback runs after every remote value has been applied, so it sees the updated
            // collection.
            if(req.Callback != null)
            {
                req.Callback(this, args);
            }
        }

        private void OnAchievementsViewClosed(string msg)
        {
            if (_showViewCallback == null)
            {
                // No view is pending, so the close message has nothing to report.
                return; // already called;
            }

            JsonNode json;
            Request req;
            // The match result is ignored because views register no request; only json is used
            // here, and an empty message leaves it null, which gives UnknownException.
            ParseResponse(msg, out json, out req);

            if(_showViewCallback != null)
            {
                GameCenterEventHandler callback = _showViewCallback;
                // The slot is cleared before the callback runs, so the callback can open another
                // view without getting Busy.
                _showViewCallback = null;
                callback(this, CreateEventArgs(json));
            }
        }

        private void OnLeaderboardsReceived(string msg)
        {
            UpdateLeaderboards(msg);
        }

        private void OnLeaderboardsSubmitted(string msg)
        {
            UpdateLeaderboards(msg);
        }

        private void UpdateLeaderboards(string msg)
        {
            JsonNode json;
            Request req;

            if (!ParseResponse(msg, out json, out req))
            {
                return;
            }

            GameCenterEventArgs args = CreateEventArgs(json);

            JsonArray data = json.GetArray(JSON_DATA_KEY);

            if (args.IsSucceeded && data != null)
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    string id = (string)data[i][JSON_OBJECT_ID_KEY];
                    // Leaderboard values are read as long; uxLeaderboard.SetScore with Remote
                    // raises the local score if the remote one is higher.
                    long value = (long)data[i][JSON_OBJECT_VALUE_KEY];

                    uxLeaderboard leaderboard = Leaderboards.Find(id);
                    if (leaderboard != null)
                    {
                        leaderboard.SetScore(SyncDataSource.Remote, value);
                    }
                }
            }

            if (req.Callback != null)
            {
                req.Callback(this, args);
            }
        }

        private void OnLeaderboardsViewClosed(string msg)
        {
            if (_showViewCallback == null)
            {
                return; // already called;
            }

            JsonNode json;
            Request req;
            ParseResponse(msg, out json, out req);

            if (_showViewCallback != null)
            {
                GameCenterEventHandler callback = _showViewCallback;
                _showViewCallback = null;
                callback(this, CreateEventArgs(json));
            }
        }

        /// <summary>
        /// A pending native request: its id and the callback to run when the matching reply
        /// arrives.
        /// </summary>
        class Request
        {
            public int RequestId;
            public GameCenterEventHandler Callback;
        }
    }
}
