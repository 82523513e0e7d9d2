/*
 * Queues asset bundle and manifest downloads, runs a limited number at once, and keeps loaded
 * bundles and their version hashes. Callers go through AssetBundleCtl, which wraps each job in a
 * LocalFileRequest and hands it to Add. Update must then be called again and again: each call
 * advances every running request's coroutine by one step, drops finished ones and starts queued
 * ones up to threadMax. Request tasks wait until downloadSiteURL is non-empty, and Add starts
 * ForceInit while it is empty. Version holds the manifest that supplies hashes and keeps per-path
 * hashes, timestamps and a fatal flag in PlayerPrefs. FileInterface maps relative paths onto the
 * persistent or temporary cache folder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;


/// <summary>
/// LocalFileファイル管理
/// </summary>
public static class LocalFile
{
    #region CONSTANTS
    #endregion

    #region Enum
    /// <summary>
    /// Outcome stored on a request and copied into Error. ErrorCodeToString gives a text for each
    /// value except Error, which falls through to the unclassified text.
    /// </summary>
    public enum ErrorCode
    {
        None,
        HASHError,
        TimeOut,
        Error,
        Null
    }
    #endregion

    #region Class
    /// <summary>
    /// Per-path record in versionInfo. It holds only the hash, which Save writes as text and Load
    /// parses back.
    /// </summary>
    public struct AssetInfo
    {
        public Hash128 hash;				// ハッシュ

        public AssetInfo(Hash128 hash)
        {
            this.hash = hash;
        }

        /// <summary>
        /// True exactly when the two hashes' text forms differ. Set uses this to skip rewriting an
        /// unchanged entry.
        /// </summary>
        public bool IsUpdate(Hash128 hash)
        {
            return !(this.hash.ToString().CompareTo(hash.ToString()) == 0);
        }
    }

    /// <summary>
    /// エラー情報
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Copied from the request when the Error is built, so later changes to the request do not
        /// show here.
        /// </summary>
        public ErrorCode code;
        public object arg;
        public string message = string.Empty;

        /// <summary>
        /// CleanDownload uses this overload to attach the request's Hash as arg. The chained
        /// constructor fills message and code first.
        /// </summary>
        public Error( LocalFileRequest request, object arg ) : this( request )
        {
            this.arg = arg;
        }

        public Error( LocalFileRequest request )
        {
            // The tasks call their callbacks before MoveNext calls Dispose, so www is still set
            // when an Error is built inside a callback. Without a www the fixed text is used
            // instead.
            if( request.www != null )
            {
                message = request.www.error;
            }
            else
            {
                message = "www is null";
            }

            code = request.ErrorCode;
        }
    }
    #endregion

    #region Delegate
    /// <summary>
    /// Request-level callbacks. AssetBundleCtl declares its own CallbackOnSuccess and
    /// CallbackOnError with different parameters, and inside that class those names refer to its
    /// own versions.
    /// </summary>
    public delegate void CallbackOnError( LocalFileRequest request );
    public delegate bool CallbackOnLocalLoad( LocalFileRequest request );
    public delegate void CallbackOnSuccess( LocalFileRequest request );
    #endregion

    #region NonPublic Field
    /// <summary>
    /// Upper bound on the number of requests in running. Update starts queued requests only while
    /// running.Count is below it, so a value of 0 or less leaves every request queued.
    /// </summary>
    static public int threadMax = 1;
    /// <summary>
    /// When true, Version.Set writes the whole table to PlayerPrefs on every change. EnableAutoSave
    /// switches it and saves at once when enabling.
    /// </summary>
    static private bool versionInfoAutoSave = true;

    /// <summary>
    /// Maps lowercase path to hash, sorted by path. It stays null until Version.Init or Save loads
    /// it from the Ver key.
    /// </summary>
    static private SortedDictionary<string, AssetInfo> versionInfo = null;

    /// <summary>
    /// Base URL that every request prepends to its relative path by plain concatenation, so it must
    /// end with whatever separator the paths need. An empty value means not ready.
    /// </summary>
    public static string downloadSiteURL = string.Empty;

    /// <summary>
    /// Requests waiting for a running slot, in the order Add received them.
    /// </summary>
    public static Queue<LocalFileRequest> requests = new Queue<LocalFileRequest>();
    /// <summary>
    /// Requests whose task has been started. Update advances and prunes this list.
    /// </summary>
    public static List<LocalFileRequest> running = new List<LocalFileRequest>();

    #endregion

    #region NonPublic Method
    /// <summary>
    /// エラーコードを文字列にする
    /// </summary>
    /// <returns></returns>
    /// <param name="e">E.エラーコード</param>
    public static string ErrorCodeToString( ErrorCode e )
    {
        switch( e )
        {
            case ErrorCode.None      : { return "成功";     } break;
            case ErrorCode.HASHError : { return "破損";     } break;
            case ErrorCode.TimeOut   : { return "タイムアウトエラー"; } break;
            case ErrorCode.Null      : { return "ファイルが見つからない";  } break;
        }

        // ErrorCode.Error, and any value outside the enum, reaches this text.
        return "未分類のエラー";
    }

    /// <summary>
    /// ダウンロード先が設定されているか
    /// </summary>
    static bool IsReady()
    {
        return !string.IsNullOrEmpty( downloadSiteURL );
    }

    /// <summary>
    /// ダウンロード先のURLを取得する
    /// </summary>
    static string GetCommonURL()
    {
        return downloadSiteURL;
    }

    /// <summary>
    /// 実行中のリクエストを進め、空きがあれば待機中のリクエストを開始する
    /// </summary>
    public static void Update()
    {
        // Iterates over a copy because a request's callbacks run inside MoveNext and may call Add.
        // Add calls Update again, which changes running during the loop.
        foreach( var request in running.ToArray() )
        {
            request.MoveNext();
        }

        // Walks backwards so RemoveAt does not shift entries still to be checked. A request
        // restarted after a hash error stays, because its task is set again.
        for( int i = running.Count - 1; i >= 0; i-- )
        {
            if( running[ i ].IsDone() )
            {
                running.RemoveAt( i );
            }
        }

        // Requests are started here, but their first step only runs on the next Update call.
        while( running.Count < threadMax && requests.Count > 0 )
        {
            var request = requests.Dequeue();
            request.Start();
            running.Add( request );
        }
    }

    /// <summary>
    /// リクエストを登録する
    /// </summary>
    static void Add( LocalFileRequest request )
    {
        // The request is queued even when no URL is set. Its task then waits in its IsReady loop
        // instead of failing.
        requests.Enqueue( request );

        if( !IsReady() )
        {
            // Each Add made while the URL is still empty starts another ForceInit agent.
            ForceInit();
        }

        // Runs one scheduling pass at once, so with a free slot the request starts during Add
        // rather than at the next Update.
        Update();
    }

    /// <summary>
    /// ダウンロード先の情報を強制的に取得する
    /// </summary>
    static void ForceInit()
    {
        // The agent survives scene loads, so the coroutine it hosts keeps running until
        // TaskForceInit destroys it.
        var agent = new GameObject( "LocalFile ( ForceInit ) Agent" );
        Object.DontDestroyOnLoad( agent );

        // The user id is copied from the global net object into the temporary AppNet before its
        // request starts.
        int userId = GlobalObject.instance.net.userId;

        var appNet = agent.AddComponent<AppNet>();
        appNet.userId = userId;
        appNet.StartCoroutine( TaskForceInit( appNet ) );
    }

    static IEnumerator TaskForceInit( AppNet tmpAppNet )
    {
        // Waits for Unity's cache system to be ready, then one more frame, before asking AppNet
        // for asset info.
        while( !Caching.ready )
        {
            yield return null;
        }

        yield return null;

        // GetUTC gives 0 when no UTC has been stored.
        tmpAppNet.StartInfoAssets( Version.GetUTC() );

        // Polls once per frame until AppNet leaves the InfoAssets phase.
        while( tmpAppNet.phase == AppNet.Phase.InfoAssets )
        {
            yield return null;
        }

        // 失敗したら再度取得する
        if( tmpAppNet.state == Net.State.Failed )
        {
            // A failure starts a new agent and coroutine before this agent is destroyed below.
            // Attempts therefore continue until one does not end in Failed.
            ForceInit();
        }

        Object.Destroy( tmpAppNet.gameObject );
    }
    #endregion


    #region AssetBundle
    public static class AssetBundleCtl
    {
        #region CONSTANTS
        #endregion

        #region Function

        /// <summary>
        /// マニフェストファイルのダウンロード
        /// </summary>
        /// <param name="path">Path. パス</param>
        /// <param name="onSuccess">On success. 成功</param>
        /// <param name="onError">On error. エラー発生</param>
        public static void DownloadManifest( string path, CallbackOnSuccess onSuccess, CallbackOnError onError )
        {
            // The success wrapper passes on only the parsed AssetBundleManifest, which is null if
            // the bundle lacked that asset. Errors arrive as an Error built from the request.
            var request = new LocalFileRequest( 
                LocalFileRequest.TaskType.Manifest,
                path,
                // on success
                ( LocalFileRequest req ) => { onSuccess( req.Manifest ); },
                /*on error */
                ( LocalFileRequest req ) => { onError( new Error( req ) ); }
            );

            Add( request );
        }


        /// <summary>
        /// Runs a Clean task for path using the hash the current manifest gives for it when the
        /// request is built. The only callback is onError, and its Error carries that hash as arg.
        /// </summary>
        public static void CleanDownload( string path, CallbackOnError onError )
        {
            var request = new LocalFileRequest(
                path,
                /*on error */
                ( LocalFileRequest req ) => { onError( new Error( req, req.Hash ) ); }
            );

            Add( request );
        }

        public static void Download( string path, CallbackOnSuccess onSuccess, CallbackOnError onError )
        {
            // Lowercasing here keeps the manifest lookup, memory cache key and URL in one form.
            path = path.ToLower();

            // With no manifest, or a path the manifest does not list, this gives the default
            // Hash128.
            Hash128 hash = LocalFile.Version.GetHash( path );

            Download( path, hash, onSuccess, onError );
        }

        public static void Download( string path, Hash128 hash, CallbackOnSuccess onSuccess, CallbackOnError onError )
        {
            // Lowercased again because callers may enter through this overload directly.
            path = path.ToLower();

            // メモリキャッシュに登録されていたら再度ダウンロードはしない
            if( ContainsMemoryCache( path ) )
            {
                // On a memory cache hit, onSuccess runs synchronously and no request is queued.
                onSuccess( Load( path ) );
                return;
            }

            LocalFileRequest request = new LocalFileRequest(
                path, hash,
                // on success
                ( LocalFileRequest req ) => {
                    if( StringExtensions.IsNullOrEmpty( req.www.error ) )
                    {
                        // Created lazily here because AddMemoryCache reads the dictionary without
                        // a null check.
                        if( memoryCaches == null )
                        {
                            memoryCaches = new Dictionary<string, AssetBundle>();
                        }

                        // メモリ登録に失敗したらロード完了とみなさない
                        if( AddMemoryCache( path, req.www.assetBundle ) )
                        {
                            onSuccess( req.www.assetBundle );
                        }
                        else
                        {
                            // AddMemoryCache fails when the bundle is null or when path already
                            // holds a live bundle. For example, when two downloads of one path
                            // finish one after the other, the later one is reported as
                            // ErrorCode.Null.
                            req.ErrorCode = ErrorCode.Null;
                            onError( new Error( req ) );
                        }
                    }
                    else
                    {
                        req.ErrorCode = ErrorCode.Null;
                        onError( new Error( req ) );
                    }
                },
                // on error
                ( LocalFileRequest req ) => { onError( new Error( req ) ); }
            );

            Add( request );
        }


        /// <summary>
        /// Looks up the key as given, without lowercasing, so callers must pass the lowercase path
        /// that Download stored. It returns null for a missing entry.
        /// </summary>
        public static AssetBundle Load( string path )
        {
            // アセットバンドルのキャッシュチェック
            if( memoryCaches != null && memoryCaches.ContainsKey( path ) )
            {
                AssetBundle ab = memoryCaches[ path ];
                return ab;
            }

            return null;
        }

        /// <summary>
        /// 指定ファイルがキャッシュにあるか最新のVersionか確認する
        /// </summary>
        /// <returns>指定ファイルがキャッシュにあるか最新ならtrue</returns>
        /// <param name="path">キャッシュにあるか調べる対象のパス</param>
        public static bool ContainsFileCache( string path )
        {
            // Checks against the hash the current manifest lists for path, or the default Hash128
            // when it lists none.
            return ContainsFileCache( path, Version.GetHash( path ) );
        }

        /// <summary>
        /// 引数のファイルが何処から使われても良いように
        /// 再度DLしないようにバージョン管理注釈を付ける
        /// </summary>
        /// <returns></returns>
        /// <param name="path">Path. パス</param>
        /// <param name="hash">Hash. ハッシュ</param>
        public static bool MarkAsUsedCache( string path, Hash128 hash )
        {
            // Only a version already in Unity's cache gets marked. Otherwise false is returned
            // without touching the cache.
            if( ! ContainsFileCache( path, hash ) ) return false;

            string url = LocalFile.GetCommonURL() + path;
            return Caching.MarkAsUsed( url, hash );
        }



        /// <summary>
        /// 指定ファイルがキャッシュにあるか最新のVersionか確認する
        /// </summary>
        /// <returns>指定ファイルがキャッシュにあるか最新ならtrue</returns>
        /// <param name="path">キャッシュにあるか調べる対象のパス</param>
        /// <param name="hash">Hash. ハッシュ</param>
        public static bool ContainsFileCache( string path, Hash128 hash )
        {
            // The cache entry is keyed by URL together with hash, so the URL must match the one
            // the download used exactly. Paths passed here are not lowercased.
            string url = LocalFile.GetCommonURL() + path;
            return Caching.IsVersionCached( url, hash );
        }

        /// <summary>
        /// アセットバンドルをメモリキャッシュに加える
        /// </summary>
        /// <returns>成功かtrue/失敗か false</returns>
        /// <param name="resource">リソース</param>
        public static bool AddMemoryCache( string path, AssetBundle asset )
        {
            // 既存のキャッシュに含まれていたら加える意味無し
            if( ContainsMemoryCache( path ) ) return false;

            // 引数が無効なら加える意味はない
            if( asset == null ) return false;

            // Listに登録されていたらListからキャッシュ情報消して再登録
            if( memoryCaches.ContainsKey( path ) )
            {
                // Reached when path maps to a null or destroyed bundle, which ContainsMemoryCache
                // treats as absent. The stale entry is dropped so Add does not throw on the key.
                // memoryCaches must already exist here; Download creates it first.
                memoryCaches.Remove( path );
            }

            // キャッシュに登録
            memoryCaches.Add( path, asset );
            return true;
        }


        /// <summary>
        /// メモリキャッシュに含まれているか調べる
        /// </summary>
        /// <returns>含まれていたら true / 含まれていなかったら false</returns>
        /// <param name="path">ファイル名</param>
        public static bool ContainsMemoryCache( string path )
        {
            // A null dictionary means nothing has been cached yet.
            if( memoryCaches == null ) return false;

            // An entry whose bundle compares equal to null counts as not cached. Under Unity's
            // equality this includes a destroyed AssetBundle.
            if( memoryCaches.ContainsKey( path ) && memoryCaches[ path ] == null ) return false;

            return memoryCaches.ContainsKey( path );
        }

        /// <summary>
        /// ファイルキャッシュを全て削除
        /// </summary>
        public static void DestroyAllFileCache()
        {
            // Clears Unity's whole asset bundle cache, not only entries this class downloaded.
            // Bundles held in memoryCaches are left in place.
            Caching.CleanCache();
        }

        /// <summary>
        /// ファイルキャッシュ・バージョン情報を全て削除
        /// </summary>
        public static void DestroyAllCache()
        {
            // File cache first, then the version keys. The version step also deletes the fatal
            // flag.
            DestroyAllFileCache();
            Version.DestroyAllFileCache();
        }

        /// <summary>
        /// メモリキャッシュを削除
        /// </summary>
        public static void DestroyMemoryCache( string path, bool unloadAllLoadedObjects )
        {
            if( memoryCaches == null ) return;

            // Lowercased to match the keys Download stores.
            path = path.ToLower();

            if( memoryCaches.ContainsKey( path ) )
            {
                if( memoryCaches[ path ] != null )
                {
                    // Unload releases the bundle, and passing true to DestroyImmediate allows
                    // destroying it as an asset. The entry is removed even when it held null.
                    memoryCaches[ path ].Unload( unloadAllLoadedObjects );
                    GameObject.DestroyImmediate( memoryCaches[ path ], true );
                }

                // Listに登録されていたらListからキャッシュ情報消す
                memoryCaches.Remove( path );
            }
        }

        /// <summary>
        /// メモリキャッシュを全て削除
        /// </summary>
        public static void DestroyAllMemoryCache( bool unloadAllLoadedObjects )
        {
            if( memoryCaches == null ) return;

            // The keys are copied first because DestroyMemoryCache removes entries.
            foreach( string path in new List<string>( memoryCaches.Keys ) )
            {
                DestroyMemoryCache( path, unloadAllLoadedObjects );
            }
        }
        #endregion

        #region Delegate
        /// <summary>
        ///	ダウンロードに成功した生のNetworkHandlerの返る
        /// </summary>
        public delegate void CallbackOnSuccess( Object obj );

        /// <summary>
        /// エラー情報の返る
        /// </summary>
        public delegate void CallbackOnError( Error error );
        #endregion

        #region Field
        /// <summary>
        /// Keys are lowercase paths. The dictionary stays null until the first successful download.
        /// </summary>
        static Dictionary<string, AssetBundle> memoryCaches;    // アセットバンドルのキャッシュ
        #endregion

        public static bool AssetBundleShouldDownload( AssetBundleManifest manifest )
        {
            string[] allAssetBundleNames = manifest.GetAllAssetBundles();

            bool ret = false;
            // Checks every bundle without stopping early. The result is true if at least one name
            // is missing from the cache at its manifest hash, and false for a manifest with no
            // bundles.
            foreach( var a in allAssetBundleNames )
            {
                if( ! ContainsFileCache( a, manifest.GetAssetBundleHash( a ) ) )
                {
                    ret = true;
                }
            }

            return ret;
        }
    }
    #endregion



    /// <summary>
    /// 文字数には制限に注意しましょう
    /// パスの長さの制限は255ぐらい
    /// https://msdn.microsoft.com/ja-jp/library/system.io.path.getfullpath.aspx
    /// </summary>
    /// <summary>
    /// ローカルファイル系の陳腐化しやすいデバッグ関数たち
    /// </summary>
    internal static class FileInterface
    {
        #region CONSTANTS
        /// <summary>
        /// File name under the cache folder where TaskDownloadManifest writes the raw manifest
        /// bytes.
        /// </summary>
        public static readonly string manifestName = "manifest";
        #endregion

        #region NonPublic Method
        /// <summary>
        /// ゲーム差分ダウンロード・AssetBundleダウンロードのキャッシュDirのPathを取得する
        /// </summary>
        static string GetCachePath()
        {
            // Both roots append the same fixed subfolder, so Cache and Parsistent paths differ
            // only in Unity's base folder.
            return Application.temporaryCachePath + "/LorriRixCache";
        }

        static string GetPersistentDataPath()
        {
            return Application.persistentDataPath + "/LorriRixCache";
        }



        #endregion

        // セーブしたファイルのパスを保管しておくべきだろうか
        #region Public Method
        /// <summary>
        /// Ftode.タイプ
        /// </summary>
        public enum FileType
        {
            Parsistent = 0,
            Cache,
        }

        /// <summary>
        /// 共通のPATHをゲットする
        /// </summary>
        /// <returns>指定したパス内にパスが存在したらパス無かったらエラー文字</returns>
        public static string GetCommonPath( FileType type )
        {
            // An unknown FileType gives an empty root, so CreatePath then returns a path that
            // starts with a slash.
            switch( type )
            {
                case FileType.Parsistent: return GetPersistentDataPath();
                case FileType.Cache: return GetCachePath();
            }

            return string.Empty;
        }

        /// <summary>
        /// 共通のPATHに加える
        /// </summary>
        /// <returns>共通PATH+相対PATH</returns>
        static string CreatePath( FileType type, string path )
        {
            // For example, Cache with "manifest" gives the temporary cache root plus "/manifest".
            // An empty or null path returns the root itself.
            if( string.IsNullOrEmpty( path ) )
            {
                path = GetCommonPath( type );
            }
            else
            {
                path = GetCommonPath( type ) + "/" + path;
            }

            return path;
        }

        /// <summary>
        /// filenameのファイルが存在するか調べる
        /// </summary>
        /// <returns><c>true</c> 存在する <c>false</c> 存在しない</returns>
        /// <param name="path">相対PATH</param>
        /// <param name="type">Ftode.タイプ</param>
        public static bool Contains( FileType type, string path )
        {
            path = CreatePath( type, path );

            // ディレクトリなら
            if( System.IO.Directory.Exists( path ) ) return true;


            // ファイルなら拡張子やらの問題とかでばらつきがあるらしいので
            string directory = System.IO.Path.GetDirectoryName( path );

            // A missing parent folder means no file can match.
            if( ! System.IO.Directory.Exists( directory ) ) return false;

            string filename = System.IO.Path.GetFileName( path );

            // Matches files named after the last path part followed by a dot and any extension,
            // such as "Info.txt" for "Version/Info".
            var res = System.IO.Directory.GetFiles( directory, filename + ".*" );

            return res.Length > 0;
        }

        public static bool ContainsPrefs( string path )
        {
            return PlayerPrefs.HasKey( path );
        }

        public static void DeletePrefs( string path )
        {
            // Deleting a key that does not exist is skipped.
            if( !ContainsPrefs( path ) ) return;

            PlayerPrefs.DeleteKey( path );
        }

        /// <summary>
        /// ファイルネームでファイルをバイナリ保存する
        /// </summary>
        /// <param name="filename">ファイル名</param>
        public static void SaveBin( FileType type, string path, byte[] bytes )
        {
            // Parent folders are created as needed, and an existing file is overwritten.
            path = CreatePath( type, path );

            // Create Dir
            var directory = System.IO.Path.GetDirectoryName( path );

            if( ! System.IO.Directory.Exists( directory ) )
            {
                System.IO.Directory.CreateDirectory( directory );
            }

            System.IO.File.WriteAllBytes( path, bytes );
        }

        public static void SaveTextPrefs( string key, string text )
        {
            PlayerPrefs.SetString( key, text );
        }

        public static byte[] LoadBin( FileType type, string path )
        {
            path = CreatePath( type, path );

            // Returns null instead of throwing when the file is absent.
            if( ! System.IO.File.Exists( path ) )
            {
                return null;
            }

            return System.IO.File.ReadAllBytes( path );
        }

        public static string LoadTextPrefs( string path )
        {
            // Returns null when the key is absent, rather than PlayerPrefs' default value.
            if( !ContainsPrefs( path ) ) return null;

            return PlayerPrefs.GetString( path );
        }
        #endregion

        #region Field
        #endregion
    }

    /// <summary>
    /// WebからLoadし、Cachingするクラス
    /// </summary>
    public class LocalFileRequest
    {
        /// <summary>
        /// Limit in real seconds for one WWW to finish. It is measured with realtimeSinceStartup,
        /// so Time.timeScale does not stretch it.
        /// </summary>
        readonly float TASK_TIMEOUT = 30f; //sec

        #region CONSTANTS
        const string ERROR_HASH = "HASH Mismatch";
        const string INDEX_OF_HASH ="calculated";
        const string INDEX_OF_HASH2 ="got";

        #endregion

        #region NonPublic Field
        // TimeOutについて
        public static float s_failChangeOnSuccess = default( float ); // 初期化後変更禁止
        public static float s_failChangeOnRequest = default( float );  // 初期化後変更禁止



        #endregion

        #region ENUM
        public enum TaskType
        {
            Manifest,
            Download,
            Clean,
        }

        #endregion

        #region Delegate
        /// <summary>
        /// Called from inside the task iterators, so they run during MoveNext while www is still
        /// alive.
        /// </summary>
        CallbackOnSuccess onSuccess = null;
        CallbackOnError onError = null;
        #endregion

        /// <summary>
        /// Used for Manifest requests; Hash keeps its default value.
        /// </summary>
        public LocalFileRequest( TaskType type, string path, CallbackOnSuccess onSuccess, CallbackOnError onError )
        {
            this.taskType = type;
            this.path = path;
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// Clean requests get no success callback. Their hash is read from the current manifest
        /// when the request is built, not when it starts.
        /// </summary>
        public LocalFileRequest( string path, CallbackOnError onError )
        {
            this.taskType = TaskType.Clean;
            this.path = path;
            this.Hash = Version.GetHash( path );
            this.onError = onError;
        }


        /// <summary>
        /// Download requests carry the caller's hash, which LoadFromCacheOrDownload uses as the
        /// cache version.
        /// </summary>
        public LocalFileRequest( string path, Hash128 hash, CallbackOnSuccess onSuccess, CallbackOnError onError )
        {
            this.taskType = TaskType.Download;
            this.path = path;
            this.onSuccess = onSuccess;
            this.onError = onError;
            this.Hash = hash;
        }

        /// <summary>
        /// Null before Start and after the iterator ends. IsDone relies on this.
        /// </summary>
        IEnumerator task = null;

        /// <summary>
        /// Belongs to the request. Dispose releases it when the task ends, and Error reads it while
        /// callbacks run.
        /// </summary>
        public WWW www;              // 取得対象WWW

        public Hash128 Hash;

        public AssetBundleManifest Manifest;

        TaskType					taskType = TaskType.Download;
        string						path = string.Empty;


        // ハッシュ不正の時はリトライ
        ErrorCode errorCode { get; set; }
        /// <summary>
        /// Set by the tasks and by AssetBundleCtl's callbacks. HASHError left after a run makes
        /// MoveNext restart the task.
        /// </summary>
        public ErrorCode ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public string Path
        {
            get { return path; }
        }


        public bool IsDone()
        {
            // Also true for a request that was never started, but Update only tests requests it
            // has started.
            return task == null;
        }

        // タスクの登録・終了イベントが呼ばれたら終了する
        public bool MoveNext()
        {
            if( task == null ) return false;

            // Runs one step of the task per call. Update makes one call per pass for each running
            // request.
            bool ret = task.MoveNext();

            if( ! ret )
            {
                // www is released before any restart, so the new run builds its own.
                Dispose();

                // ハッシュ不正の場合はリトライ
                if( errorCode == ErrorCode.HASHError )
                {
                    // Start replaces task with a fresh iterator, and returning true keeps the
                    // request in running. Each task resets errorCode to None when it begins.
                    Start();
                    ret = true;
                }
                else
                {
                    // Clearing task is what marks the request done for Update.
                    task = null;
                }
            }

            return ret;
        }

        public void Start()
        {
            // taskType is fixed at construction. The default label shares the Download branch, so
            // any other value also downloads.
            switch( taskType )
            {
                case TaskType.Manifest: { task = TaskDownloadManifest(); } break;
                default:
                case TaskType.Download: { task = TaskDownload(); } break;
                case TaskType.Clean:    { task = TaskClean(); } break;
            }
        }

        public void Dispose()
        {
            if( www != null )
            {
                // A timed-out www is handed to WWWDisposer instead of being disposed here. In both
                // cases the field is cleared so the request no longer holds it.
                if( errorCode != ErrorCode.TimeOut )
                {
                    www.Dispose();
                }
                else
                {
                    WWWDisposer disposer = WWWDisposer.GetDisposer();
                    disposer.AddWWWToDispose( www );
                }

                www = null;
            }
        }


        #region Task
        /// <summary>
        /// 対象pathのwwwでダウンロードする
        /// </summary>
        IEnumerator TaskClean()
        {
            // Waits for a URL, requests path at Hash through the cache, and polls until done or
            // until TASK_TIMEOUT passes.
            errorCode = ErrorCode.None;

            while( !LocalFile.IsReady() )
            {
                yield return null;
            }

            string url = LocalFile.GetCommonURL() + Path;

            www = WWW.LoadFromCacheOrDownload( url, Hash );


            var timeLimit = Time.realtimeSinceStartup + TASK_TIMEOUT;

            while( !www.isDone )
            {
                if( timeLimit < Time.realtimeSinceStartup )
                {
                    errorCode = ErrorCode.TimeOut;
                    break;
                }

                yield return null;
            }

            // Both branches end in onError. Without a timeout the code becomes Error; a timeout
            // keeps TimeOut. Callers see the result only through that code and the message.
            if( string.IsNullOrEmpty( www.error ) && errorCode != ErrorCode.TimeOut )
            {
                errorCode = ErrorCode.Error;
                onError( this );
            }
            else
            {
                if( errorCode != ErrorCode.TimeOut )
                {
                    errorCode = ErrorCode.Error;
                }

                onError( this );
            }
        }

        /// <summary>
        /// 対象pathのwwwでダウンロードする
        /// </summary>
        IEnumerator TaskDownloadManifest()
        {
            errorCode = ErrorCode.None;

            while( !LocalFile.IsReady() )
            {
                yield return null;
            }

            // Manifest fetches use a plain WWW, bypassing Unity's versioned bundle cache.
            www = new WWW( LocalFile.GetCommonURL() + Path );

            // WWW Timeout対策
            var timeLimit = Time.realtimeSinceStartup + TASK_TIMEOUT;

            while( !www.isDone )
            {
                if( timeLimit < Time.realtimeSinceStartup )
                {
                    errorCode = ErrorCode.TimeOut;
                    break;
                }

                yield return null;
            }

            // The raw bytes are saved to the cache folder before parsing, so the file is written
            // even if the bundle proves unreadable.
            if( string.IsNullOrEmpty( www.error ) && errorCode != ErrorCode.TimeOut )
            {
                FileInterface.SaveBin( FileInterface.FileType.Cache, FileInterface.manifestName, www.bytes );

                // AssetBundleを取得する
                AssetBundle manifestBundle = www.assetBundle;
                if( manifestBundle != null )
                {
                    // Unload(false) frees the bundle but keeps the loaded manifest object usable.
                    // If the asset is missing, Manifest is null and onSuccess still runs.
                    Manifest = manifestBundle.LoadAsset( "AssetBundleManifest", typeof( AssetBundleManifest ) ) as AssetBundleManifest;

                    manifestBundle.Unload( false );
                }
                else
                {
                    // A response that is not an asset bundle counts as a general error.
                    errorCode = ErrorCode.Error;
                    onError( this );
                    yield break;
                }

                onSuccess( this );
            }
            else
            {
                // A network error becomes Error; a timeout keeps TimeOut.
                if( errorCode != ErrorCode.TimeOut )
                {
                    errorCode = ErrorCode.Error;
                }

                onError( this );
            }
        }

        IEnumerator TaskDownload()
        {
            errorCode = ErrorCode.None;

            while( !LocalFile.IsReady() )
            {
                yield return null;
            }

            string url = LocalFile.GetCommonURL() + Path;

            // LoadFromCacheOrDownload returns the cached copy when url and Hash match a stored
            // version. Otherwise it downloads and stores it.
            www = WWW.LoadFromCacheOrDownload( url, Hash );

            var timeLimit = Time.realtimeSinceStartup + TASK_TIMEOUT;
            while( !www.isDone )
            {
                if( timeLimit < Time.realtimeSinceStartup )
                {
                    errorCode = ErrorCode.TimeOut;
                    break;
                }

                yield return null;
            }

            // Success requires no www error and no timeout.
            if( string.IsNullOrEmpty( www.error ) && errorCode != ErrorCode.TimeOut )
            {
                onSuccess( this );
            }
            else
            {
                // Here a www error leaves errorCode at None, so the Error passed on carries None
                // together with the www message.
                onError( this );
            }
        }
        #endregion
    }












    #region Version
    // Version情報
    public static class Version
    {

        /// <summary>
        /// Reads, writes and deletes one PlayerPrefs key, named by path, through the FileInterface
        /// prefs helpers.
        /// </summary>
        public class VersionAccessor
        {
            FileInterface.FileType accessPath { get; set; }

            string path { get; set; }

            VersionAccessor() { }
            public VersionAccessor( string _path, int _type )
            {
                this.path = _path;
                this.accessPath = ( FileInterface.FileType ) _type;
            }

            public bool Contains()
            {
                return FileInterface.ContainsPrefs( this.path );
            }

            public void Save( string text )
            {
                FileInterface.SaveTextPrefs( this.path, text );
            }

            public string Load()
            {
                return FileInterface.LoadTextPrefs( this.path );
            }

            public void Delete()
            {
                FileInterface.DeletePrefs( this.path );
            }
        }


        /// <summary>
        /// Values index the accessor array, so their order must match it. Max has no entry, and
        /// Get(Max) would throw.
        /// </summary>
        public enum Type
        {
            Utc,				//      UTC情報ファイル
            Ver,				// ダウンロード対象Version情報
            Fatal,              // 致命的なエラー
            Validate,           // アセットバンドルのキャッシュの整合性の取れる検証を行った事のあるタイムスタンプ

            Max
        }

        /// <summary>
        /// The 10 MiB threshold used by IntegrityCorrectCache.
        /// </summary>
        const long MINIMUM_CACHING = 10 * 1024 * 1024;

        // 604800 = 7 * 24 * 3600
        // １週間
        const int TICK_VALIDATE = 604800;

        /// <summary>
        /// Prefix of every version key, giving keys such as "Version/UTC".
        /// </summary>
        const string c_pathDir = "Version";

        #region Static
        /// <summary>
        /// Source of every hash lookup in GetHash and ContainsManifest. It is null until
        /// SetManifest is called.
        /// </summary>
        public static AssetBundleManifest manifest = null;

        static readonly VersionAccessor[] accessor = new VersionAccessor[]
        {
            new VersionAccessor( c_pathDir +"/UTC"     , ( int ) FileInterface.FileType.Parsistent ),
            new VersionAccessor( c_pathDir +"/Info"    , ( int ) FileInterface.FileType.Parsistent ),
            new VersionAccessor( c_pathDir +"/FATAL"   , ( int ) FileInterface.FileType.Parsistent ),
            new VersionAccessor( c_pathDir +"/Validate", ( int ) FileInterface.FileType.Parsistent ),
        };
        #endregion

        #region NonPublic Static Method
        public static VersionAccessor Get( Type type )
        {
            // Direct array index with no range check.
            return accessor[ ( int ) type ];
        }

        public static int GetUTC()
        {
            var access = Get( Type.Utc );

            if( access.Contains() )
            {
                // A missing key gives 0; otherwise the text goes through SafeParse with 0 as its
                // fallback.
                return ParseUtil.Int.SafeParse( access.Load(), 0 );
            }
            return 0;
        }

        public static int GetValidate()
        {
            var access = Get( Type.Validate );

            if( access.Contains() )
            {
                string ret = access.Load();

                return ParseUtil.Int.SafeParse( ret, 0 );
            }
            return 0;
        }

        public static void ResetValidate()
        {
            var access = Get( Type.Validate );

            access.Delete();
        }

        public static void SetValidate()
        {
            var access = Get( Type.Validate );

            // Stores TimeUtil's current time as text. IsNeedValidate later subtracts it from the
            // time of that call.
            access.Save( TimeUtil.GetNowTime().ToString() );
        }

        /// <summary>
        /// そろそろ整合性チェックをすべきかどうか判断する関数
        /// </summary>
        /// <returns></returns>
        public static bool IsNeedValidate()
        {
            // 検出時の時間に比べて一定時間が経っていたら検証すべき
            var span = ( TimeUtil.GetNowTime() - GetValidate() );

            // With no stored timestamp, GetValidate returns 0, so span equals the current time
            // value and exceeds TICK_VALIDATE whenever that value is larger.
            return span > TICK_VALIDATE;
        }





        /// <summary>
        /// バージョン情報のファイルに不足が無いか調べてないならrespondしてユーザーに聞くためのフラグを返す
        /// </summary>
        public static int IntegrityCheck()
        {
            // Loads version info first. A parse failure there sets the fatal flag that the next
            // check reads.
            Polling();

            if( GetFatal() )
            {
                // 致命的なエラーは再ダウンロード！
                AssetBundleCtl.DestroyAllCache();

                // DestroyAllCache also deletes the fatal key, so the next IntegrityCheck gets past
                // this branch. This call still returns 0.
                return 0;
            }

            // ファイル名はバージョン情報以外は存在しないのは仕方がない。
            // assetBundleからデータ読み込んでおかないんだから・・・

            // キャッシュの容量を確認する
            if( ! IntegrityCorrectCache() )
            {
                // Gives 0 when the cache looks nearly empty while free space is available; see
                // IntegrityCorrectCache.
                return 0;
            }

            if( ! IntegrityExistVersionInfo() )
            {
                return 0;
            }

            // Gives 1 only with no fatal flag, a passing cache size check and a stored version
            // table.
            return 1;
        }

        private static bool IntegrityCorrectCache()
        {
            // False only when occupied space is under 10 MiB and free space is at least 20 MiB.
            // For example, 5 MiB used with 100 MiB free gives false, while 5 MiB used with 10 MiB
            // free gives true.
            return ! ( Caching.spaceOccupied < MINIMUM_CACHING && ! ( Caching.spaceFree < 20 * 1024 * 1024 ) );
        }

        private static bool IntegrityExistVersionInfo()
        {
            // Checks only that the Ver key exists, not what it holds.
            return Get( Type.Ver ).Contains();
        }

        public static void ResetUTC()
        {
            var access = Get( Type.Utc );

            access.Delete();
        }

        public static void SetUTC( int utc )
        {
            var access = Get( Type.Utc );

            access.Save( utc.ToString() );
        }

        public static bool GetFatal()
        {
            var access = Get( Type.Fatal );

            // The key's presence alone is the flag; the stored text is not read.
            bool checker = access.Contains();

            if( checker )
            {
            }

            return checker;
        }

        public static void SetFatal( bool isFatal, string fatalInfo )
        {
            var access = Get( Type.Fatal );

            if( isFatal )
            {
                // fatalInfo becomes the key's value, and clearing deletes the key.
                access.Save( fatalInfo );
            }
            else
            {
                access.Delete();
            }
        }

        static void Init()
        {
            // Load runs only on first use, and it assigns a fresh dictionary itself.
            if( versionInfo == null )
            {
                versionInfo = new SortedDictionary<string, AssetInfo>();

                Load();
            }
        }

        public static void Set( string path, Hash128 hash )
        {
            path = path.ToLower();

            Init();

            // Writes only for a new path or a changed hash, so setting an unchanged hash never
            // triggers a save.
            if( !versionInfo.ContainsKey( path )
            || versionInfo[ path ].IsUpdate( hash )
            )
            {
                // With autosave on, each change rewrites the whole table.
                versionInfo[ path ] = new AssetInfo( hash );

                if( versionInfoAutoSave )
                {
                    Save();
                }
            }
        }


        public static bool Contains( string path )
        {
            path = path.ToLower();

            Init();

            // Answers from the stored table, not from the manifest.
            return versionInfo.ContainsKey( path );
        }

        public static bool ContainsManifest( string path )
        {
            path = path.ToLower();

            if( manifest == null ) return false;

            // A name the manifest does not list yields an invalid hash, so this returns false.
            if( manifest.GetAssetBundleHash( path ).isValid ) return true;

            return false;
        }

        public static Hash128 GetHash( string path )
        {
            path = path.ToLower();

            if( manifest == null )
            {
                return default( Hash128 );
            }

            var ret = manifest.GetAssetBundleHash( path );

            if( ret.isValid )
            {
                return ret;
            }

            return default( Hash128 );
        }

        /// <summary>
        /// 引数のマニフェストの内容にする
        /// </summary>
        /// <returns>
        /// 新たにマニフェストを登録する場合　true
        /// 古いマニフェストと置換した場合　false
        /// </returns>
        /// <param name="mani">Mani.	更新</param>
        public static bool SetManifest( AssetBundleManifest mani )
        {
            // Returns true only when no manifest was set before. Passing null clears it, and later
            // GetHash calls return the default hash.
            bool sign = false;

            if( manifest == null )
            {
                sign = true;
            }

            manifest = mani;

            return sign;
        }

        public static void EnableAutoSave( bool enable )
        {
            versionInfoAutoSave = enable;

            if( versionInfoAutoSave )
            {
                // Enabling writes the current table at once, so changes made while autosave was
                // off get stored.
                Save();
            }
        }

        // 明示的にセーブする事も(＾ω＾)
        public static void Save()
        {
            // Reads the stored table first when nothing is loaded, so saving does not drop stored
            // entries that were never read.
            if( versionInfo == null )
            {
                Load();
            }

            var builder = new StringBuilder();

            // Entries come out in path order, one "path<TAB>hash" line each, in the format Load
            // splits.
            foreach( var pair in versionInfo )
            {
                builder.AppendLine( string.Format( "{0}\t{1}", pair.Key, pair.Value.hash ) );
            }

            var writer = Get( Type.Ver );

            // Trailing newline characters are trimmed before storing.
            writer.Save( builder.ToString().TrimEnd( '\n' ) );
        }

        // タイムスタンプのファイルが作成されていない時は新生扱い＆ファイルのロード失敗?
        static bool Load()
        {
            versionInfo = new SortedDictionary<string, AssetInfo>();

            var reader = Get( Type.Ver );

            // A missing key is treated as an empty table and counts as success.
            if( !reader.Contains() )
            {
                return true;
            }

            string read = reader.Load();

            try
            {
                var datas = read.Split( '\n' );

                foreach( var data in datas )
                {
                    var row = data.Split( '\t' );

                    // Lines with fewer than two tab-separated fields, such as blank lines, are
                    // skipped. Extra fields are ignored.
                    if( row.Length >= 2 )
                    {
                        // Add throws on a duplicate path, which sends the whole load to the catch
                        // below.
                        versionInfo.Add( row[ 0 ], new AssetInfo( Hash128.Parse( row[ 1 ] ) ) );
                    }
                }

                return true;
            }
            catch( System.Exception )
            {
                // ロード失敗は致命的なエラーとして扱う
                DestroyAllFileCache();
                // Order matters: DestroyAllFileCache deletes every version key, including the
                // fatal one, and reloads an empty table. The fatal flag must therefore be set
                // afterwards to survive.
                SetFatal( true, "fatal timestamp error" );
                return false;
            }
        }

        /// <summary>
        ///　ファイルにあるVersion情報を削除します
        /// </summary>
        public static void DestroyAllFileCache()
        {
            // Deletes all four keys: UTC, table, fatal flag and validation timestamp.
            foreach( var e in accessor )
            {
                e.Delete();
            }

            // Leaves versionInfo as an empty table.
            Load();
        }

        /// <summary>
        /// このファイルが管理しているVersion情報が何か正常に起動しているかの確認
        /// ポーリングで動く
        /// </summary>
        public static void Polling()
        {
            // Triggers only the first lazy load; later calls change nothing.
            Init();
        }
        #endregion
    }
    #endregion
}
