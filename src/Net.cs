/*
 * Runs one HTTP request at a time through Unity's WWW and exposes it as a state polled each frame.
 * Connecting builds a form from a PostParam, optionally encrypting every value with the shared key
 * and IV, and sets Wait; Update then moves to Succeeded or Failed when the request finishes or
 * timeout seconds pass. Callers poll isDone and isError, then read the response through
 * JsonToObject, GetJson, WWWToBytes or WWWToTexture. StartConnecting caches its arguments so Retry
 * can resend them, and the Debug variants jump to Succeeded without sending anything.
 */
using UnityEngine;

public class Net : MonoBehaviour {
    /// <summary>
    /// Idle is only the starting value; no shown method sets it again.
    /// </summary>
    public enum State
    {
        Idle,
        Wait,
        Succeeded,
        Failed,
    }

    public const float timeout = 25f;

    // HTTPレスポンスヘッダの「STATUS」
    private const string httpStatus = "STATUS";

    // 通信データの暗号化キー
    private static readonly string cryptKey = GameSettings.Get("GAME_CRYPT_KEY", "YOUR_CRYPT_KEY");
    /// <summary>
    /// Read once at type initialisation and shared by request encryption and response decryption,
    /// so both directions use the same pair.
    /// </summary>
    private static readonly string cryptIv = GameSettings.Get("GAME_CRYPT_IV", "YOUR_CRYPT_IV");

    public State state { get; private set; }
    
    #region サーバ通信用
    /// <summary>
    /// True in Idle as well, so before any request isDone is true and isError false.
    /// </summary>
    public bool isDone { get { return state != State.Wait; } }
    public bool isError { get { return state == State.Failed; } }
    public string url { get { return (www != null) ? www.url : "(unknown url)"; } }

    /// <summary>
    /// After this, url shows the fallback and the WWWTo methods return null, but text and
    /// JsonToObject read www unchecked and need a live request.
    /// </summary>
    public void OnDispose()
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }


    UnityEngine.WWW www;

    public string text { get { return www.text; } }
    /// <summary>
    /// connectTime grows only while the request is unfinished; connectingTime grows every Wait
    /// frame and alone drives the timeout.
    /// </summary>
    public float connectTime { get; private set; }
    float connectingTime;

    /// <summary>
    /// 引数を持ったpostを纏めたクラス。
    /// </summary>
    public class PostParam : System.IFormattable
    {
        public string url;
        public System.Collections.Generic.Dictionary<string, string> paramList;

        /// <summary>
        /// Adds "type" and rebuilds "key" in the caller's dictionary before copying it; "key" is
        /// recomputed after "type" is added, and only when the caller already supplied one.
        /// </summary>
        public PostParam(string url, System.Collections.Generic.Dictionary<string, string> paramList)
        {
            if (!paramList.ContainsKey("type"))
                paramList.Add("type", "5tw");

            if (paramList.ContainsKey("key"))
            {
                paramList.Remove("key");
                paramList.Add("key", AppNet.MakeKey(paramList));
            }

            this.url = url;
            // The copy keeps later ApplyCkey changes out of the caller's dictionary.
            this.paramList = new System.Collections.Generic.Dictionary<string, string>(paramList);
        }

        public WWWForm CreateWWWForm(string ckey, bool isEncrypt = false)
        {
            // Runs first so consume_key and the recomputed key land in the form.
            ApplyCkey(ckey);

            WWWForm WWWForm = new WWWForm();
            System.Func< string, string> GetValue;

            if (isEncrypt)
                GetValue = GetEncryptValue;
            else
                GetValue = this.GetValue;

            foreach (var Key in paramList.Keys)
            {
                    WWWForm.AddField(Key, GetValue(Key));
            }

            return WWWForm;
        }

        /// <summary>
        /// 暗号化キーを元に値を暗号化する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string GetEncryptValue(string key)
        {
            // A null value becomes an empty string, as does a null encryption result.
            if (paramList[key] == null)
            {
                return string.Empty;
            }

            if (GameStateXML.EncryptRJ128(paramList[key], cryptKey, cryptIv) == null)
            {
                return string.Empty;
            }

            return GameStateXML.EncryptRJ128(paramList[key], cryptKey, cryptIv);
        }

        /// <summary>
        /// keyに対する値を返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string GetValue(string key)
        {
            return paramList[key];
        }

        /// <summary>
        /// Acts only when "akey" is present and "consume_key" is not, so a second call, such as
        /// through Retry with the same PostParam, keeps the first ckey.
        /// </summary>
        void ApplyCkey(string ckey)
        {
            if (paramList.ContainsKey("akey") == false)
                return;

            if (paramList.ContainsKey("consume_key"))
                return;

            paramList.Add("consume_key", ckey);

            if (paramList.ContainsKey("key"))
            {
                paramList.Remove("key");
                paramList.Add("key", AppNet.MakeKey(paramList));
            }
        }


        /// <summary>
        /// The format "encrypt" shows encrypted values and any other format plain ones, one "name =
        /// value" line each after "[PostParam]" and the url.
        /// </summary>
        public string ToString(string format, System.IFormatProvider formatProvider)
        {
            System.Func<string, string> func;
            if (string.Equals(format, "encrypt"))
            {
                func = GetEncryptValue;
            }
            else
            {
                func = GetValue;
            }

            var sb = new System.Text.StringBuilder();
            foreach (var key in paramList.Keys)
            {
                sb.AppendLine(string.Format("{0} = {1}", key, func(key)));
            }
            return string.Format("[PostParam]{0}\n{1}", url, sb.ToString());
        }
    }

    /// <summary>
    /// Set by StartConnecting and DebugStartConnecting; Retry needs it non-null, so after
    /// CacheClear a Retry fails inside Connecting.
    /// </summary>
    protected Net.PostParam cachePostParam = null;
    private bool cacheIsEncrypt = true;
    /// <summary>
    /// Passed as the ckey to every form built in Connecting.
    /// </summary>
    public string authckey = string.Empty;
    public string akey = string.Empty;

    /// <summary>
    /// キャッシュしている通信用パラメータの削除をする
    /// </summary>
    protected void CacheClear()
    {
        cachePostParam = null;
    }

    /// <summary>
    /// キャッシュしている通信パラメータにより通信再試行を行う
    /// </summary>
    protected void Retry()
    {
        Connecting(cachePostParam, cacheIsEncrypt);
    }

    /// <summary>
    /// post通信開始
    /// </summary>
    /// <param name="postParam"></param>
    /// <param name="isEncrypt"></param>
    protected void StartConnecting(Net.PostParam postParam, bool isEncrypt = true)
    {
        cachePostParam = postParam;
        cacheIsEncrypt = isEncrypt;
        Connecting(postParam, isEncrypt);
    }

    /// <summary>
    /// post通信
    /// </summary>
    /// <param name="postParam"></param>
    /// <param name="isEncrypt"></param>
    protected void Connecting(Net.PostParam postParam, bool isEncrypt = true)
    {
        // Timers reset before the new request so the timeout counts from this request only.
        connectTime = 0;
        connectingTime = 0;

        UnityEngine.WWWForm form = postParam.CreateWWWForm(authckey, isEncrypt);
        www = new UnityEngine.WWW(postParam.url, form);
        state = State.Wait;
    }

    /// <summary>
    /// Calls to this are compiled only when DEBUG_ROM is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_ROM")]
    protected void Dumping()
    {
    }

    /// <summary>
    /// ポスト通信。
    /// </summary>
    /// <param name="url"></param>
    protected void Connecting(string url)
    {
        // Sends a plain GET with no form and no cached parameters, so Retry cannot repeat it.
        connectTime = 0;
        connectingTime = 0;
        www = new UnityEngine.WWW(url);
        state = State.Wait;
    }
    
    /// <summary>
    /// デバッグ用通信処理。
    /// ネットを通信せずレスポンスが帰ってくる。
    /// </summary>
    protected void DebugConnecting(Net.PostParam postParam)
    {
        // Leaves www untouched, so response readers see the previous request or, with none,
        // GetJson's fallback.
        connectTime = 0;
        connectingTime = 0;

        state = Net.State.Succeeded;
    }

    /// <summary>
    /// デバッグ用キャッシュ機能付き通信処理
    /// ネットを通信せずレスポンスが帰ってくる
    /// </summary>
    /// <param name="postParam"></param>
    protected void DebugStartConnecting(Net.PostParam postParam)
    {
        // Unlike StartConnecting, cacheIsEncrypt is kept, so a later Retry uses the earlier flag.
        cachePostParam = postParam;

        connectTime = 0;
        connectingTime = 0;

        state = Net.State.Succeeded;
    }
    #endregion


    #region Response

    /// <summary>
    /// wwwをテクスチャにし返す
    /// </summary>
    /// <returns></returns>
    protected Texture2D WWWToTexture()
    {
        if (www == null)
        {
            return null;
        }
        return www.texture;
    }    

    /// <summary>
    /// wwwをbyte[]にし返す
    /// </summary>
    /// <returns></returns>
    protected byte[] WWWToBytes()
    {
        if (www == null)
        {
            return null;
        }
        return www.bytes;
    }

    /// <summary>
    /// 通信で得たstring型のJsonをTクラス型に返す
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T JsonToObject<T>(bool isDecrypt = true)
    {
        string txt = www.GetTextUTF8();
        T res = default(T);
        try
        {
            if (isDecrypt)
            {
                // The encrypted body may arrive wrapped in single quotes; trailing NUL characters
                // left by decryption are trimmed before parsing.
                txt = txt.Trim(new char[] {'\''});
                txt = GameStateXML.DecryptRJ128(txt, cryptKey, cryptIv).TrimEnd(new char[] { (char)0x00 });
            }

            // Any decryption or parse error is swallowed and default(T) is returned, which is null
            // for reference types.
            res = LitJson.JsonMapper.ToObject<T>(txt);
        }
        catch (System.Exception)
        {
        }

        return res;
    }

    /// <summary>
    /// デバッグ用、文字列型のJsonをTクラス型に返す
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <returns></returns>
    public static T DebugJsonToObject<T>(string source)
    {
        T res = default(T);
        try
        {
            res = LitJson.JsonMapper.ToObject<T>(source);
        }
        catch (System.Exception)
        {
        }

        return res;
    }

    /// <summary>
    /// 文字列型Jsonを返す
    /// </summary>
    /// <returns></returns>
    public string GetJson()
    {
        if (www == null)
        {
            // Fallback JSON used when no request exists, for example after DebugConnecting.
            return "{\"res\":1}";
        }
        return www.GetTextUTF8();
    }
    #endregion

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        switch (state)
        {
            case State.Idle:
                break;
            case State.Wait:
                // Time since the request started, counted only until WWW reports completion.
                if (!www.isDone)
                {
                    connectTime += UnityEngine.Time.deltaTime;
                }
                connectingTime += UnityEngine.Time.deltaTime;

                // Completion is checked before the timeout, so a response in the same frame that
                // passes the limit still counts.
                if (www.isDone)
                {
                    // Only WWW's error string decides failure; the HTTP status is read separately
                    // through GetHttpStatus.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        state = State.Failed;
                    }
                    else
                    {
                        state = State.Succeeded;
                    }
                    break;
                }
                // On timeout only the state changes; the request object stays in www and Update
                // stops polling it.
                if (IsTimeOut())
                {
                    state = State.Failed;
                }
                break;
            case State.Failed:
                break;
            case State.Succeeded:
                break;
        }
    }

    /// <summary>
    /// タイムアウトしたか取得
    /// </summary>
    protected bool IsTimeOut()
    {
        // Strictly greater, so a request still running after just over 25 seconds fails.
        return (connectingTime > Net.timeout);
    }

    /// <summary>
    /// 取得したHTTPステータスの取得
    /// 200とか404とか
    /// </summary>
    /// <returns></returns>
    protected int GetHttpStatus()
    {
        if (www == null) { return -1; }
        if (!www.isDone) { return -1; }
        if (!www.responseHeaders.ContainsKey(httpStatus)) { return -1; }

        string headerStr = www.responseHeaders[httpStatus];
        // A header such as "HTTP/1.1 200 OK" splits into three parts and yields 200; "HTTP/1.1
        // 200" with no reason phrase has only two parts and returns -1.
        string[] statusStr = headerStr.Split(new char[] { ' ' });
        int code;

        if (statusStr.Length > 2 && int.TryParse(statusStr[1], out code))
        {
            return code;
        }
        
        return -1;
    }
}
