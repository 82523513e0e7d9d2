/*
 * Stores a serialized list of battle-talk characters in a ScriptableObject asset, finds a
 * character by id, and loads that character's texture asynchronously. Callers get the asset with
 * Load, fetch an entry with GetCharacter, then call CreateLoader on it. The loader's constructor
 * asks GlobalObject.instance.LoadCardTexture for the character's imageId right away. Callers then
 * poll isDone and read result once it turns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルトークキャラクターデータベース
/// </summary>
public class BattleTalkCharacterDatabase : ScriptableObject
{
    /// <summary>
    /// Load uses this exact string, so the asset must sit under a Resources folder with this name.
    /// </summary>
    const string c_path = "BattleTaskCharacterDatabase";

    /// <summary>バージョン</summary>
    public int version;

    [SerializeField]
    List<Character> characters = new List<Character>();

    /// <summary>
    /// データベースロード
    /// </summary>
    /// <returns>データベース</returns>
    public static BattleTalkCharacterDatabase Load()
    {
        // Resources.Load returns null when no asset of this type exists at the path.
        return Resources.Load<BattleTalkCharacterDatabase>(c_path);
    }

    public Character GetCharacter(int id)
    {
        // Find returns the first entry with a matching id, or null when none matches, so duplicate
        // ids hide later entries.
        return characters.Find(c => c.id == id);
    }

    /// <summary>
    /// キャラクター
    /// </summary>
    [Serializable]
    public class Character
    {
        /// <summary>イメージID</summary>
        public int imageId;
        /// <summary>矩形</summary>
        public Rect uvRect = new Rect(0, 0, 1, 1);

        /// <summary>ユニークID</summary>
        public int id = -1;
        /// <summary>日本語表示(開発用の保存文字列)</summary>
        public string editNameJP = string.Empty;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Character()
        { }

        /// <summary>
        /// The dummy gets id -1, the same as the field default, so GetCharacter(-1) can match list
        /// entries whose id was never set.
        /// </summary>
        private Character(bool isDummy)
        {
            this.id = -1;
        }

        /// <summary>
        /// ディープコピー用
        /// </summary>
        /// <param name="copy"></param>
        public Character(Character copy)
        {
            id = copy.id;
            imageId = copy.imageId;
            editNameJP = copy.editNameJP;
            // Rect is a struct, so the copy gets its own uvRect value.
            uvRect = copy.uvRect;
        }

        /// <summary>
        /// ダミーキャラクター
        /// </summary>
        public static Character dummy = new Character(true);

        /// <summary>
        /// リソース用パス変換
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>リソースパス</returns>
        public static string ToResourcesPath(string path)
        {
            // Returns the path unchanged.
            return path;
        }

        public TextureLoader CreateLoader()
        {
            // The texture request starts as soon as the loader is constructed.
            return new TextureLoader(this);
        }

        public override string ToString()
        {
            return string.Format("id={0}\n\timage={1}\n\teditNameJP={2}\n\trect={3}", id, imageId, editNameJP, uvRect);
        }
    }

    /// <summary>
    /// テクスチャローダー
    /// </summary>
    [Serializable]
    public class TextureLoader : IAsyncLoader<Texture2D>
    {
        /// <summary>読み込み終了フラグ</summary>
        private bool mIsDone;

        private TextureLoader()
        { }

        internal TextureLoader(Character face)
        {
            Constructor(face, false);
        }

        internal TextureLoader(Character face, bool editor)
        {
            Constructor(face, editor);
        }

        /// <summary>読み込み終了フラグ</summary>
        public bool isDone
        {
            get { return this.mIsDone; }
        }

        /// <summary>失敗時のエラーメッセージ</summary>
        private string mError = string.Empty;
        public string error
        {
            get { return this.mError; }
        }

        /// <summary>結果</summary>
        private Texture2D _result;
        
        /// <summary>結果</summary>
        public Texture2D result
        {
            get { return this._result; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="face">キャラクター</param>
        /// <param name="editor">エディタ用</param>
        void Constructor(Character face, bool editor)
        {
            // A null face throws before any texture request is made.
            if (face == null)
            {
                throw new System.NullReferenceException("[StoryEventCharacterDatabase]._ctor is not support null.");
            }

            GlobalObject.instance.LoadCardTexture(face.imageId, delegate(Texture2D texture) {
                // The result is assigned before the flag, so a caller that sees isDone as true
                // also finds result already set.
                this._result = texture;
                this.mIsDone = true;
            });
        }
    }
}
