/*
 * Fills an object's public fields and properties from a string-keyed dictionary through
 * reflection, matching keys to member names without regard to case. Creation goes through
 * CreateInstanceMethod, which builds the object with its parameterless constructor and then calls
 * CreateMember. CreateMember passes each key to SetMember and finally runs the UpdateInstance
 * hook. SetMember finds the member and hands the value to CovertType, which converts it by the
 * member's type and recurses for lists, arrays, dictionaries and nested subclasses, so a nested
 * dictionary tree becomes a nested object graph.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;


/// <summary>
/// 辞書型配列をクラスメンバに変換する機能を有する基底クラス
/// </summary>
[Serializable]
public class DictionaryToMember : ICloneable
{
    public string name;

    /// <summary>
    /// コンストラクタ　型としてThisがいいのだけどインス	タンスを作ることが不可能になるため(clone()等)
    /// </summary>
    public DictionaryToMember(){}

    /// <summary>
    /// インスタンス作成関数
    /// </summary>
    /// <param name='dic'>
    /// 辞書データ.メンバと項目名が一致したものに放り込む
    /// </param>
    /// <typeparam name='T'>
    /// ジェネリック型指定
    /// </typeparam>
    public static T CreateInstance<T>( Dictionary<string, object> dic = null ) where T : DictionaryToMember
    {
        return CreateInstanceMethod( typeof(T), dic ) as T;
    }
    public static DictionaryToMember CreateInstance( System.Type _type, Dictionary<string, object> dic = null )
    {
        return CreateInstanceMethod( _type, dic );
    }

    /// <summary>
    /// インスタンス作成関数変換処理呼び出し用
    /// </summary>
    /// <param name="dic"></param>
    public void CreateMember(Dictionary<string , object> dic)
    {
        // With a null dictionary no member is set but UpdateInstance still runs;
        // CreateInstanceMethod instead skips CreateMember entirely for null, so the hook does not
        // run there.
        if (dic != null) {
            foreach (string key in dic.Keys)
            {
                // Keys that match no public field or property are silently ignored inside
                // SetMember.
                SetMember(key, dic[key]);
            }
        }
        UpdateInstance();
    }

    public static T CreateInstanceMethod<T>(Dictionary<string , object> dic = null) where T : DictionaryToMember
    {
        return CreateInstanceMethod(typeof(T), dic) as T;
    }

    public static DictionaryToMember CreateInstanceMethod(Type _type, Dictionary<string, object> dic = null)
    {
        // The type needs a public parameterless constructor and must derive from
        // DictionaryToMember; otherwise Activator throws, or the as-cast yields null and the
        // CreateMember call fails.
        DictionaryToMember instance = Activator.CreateInstance(_type) as DictionaryToMember;
        if (dic != null)
        {
            instance.CreateMember(dic);
        }
        return instance;
    }

    /// <summary>
    /// インスタンス作成後に呼ばれる関数
    /// </summary>
    protected virtual void UpdateInstance(){}

    /// <summary>
    /// ログ表示関数
    /// </summary>
    public virtual void DumpLog()
    {
    }

    /// <summary>
    /// 辞書に値が存在していたらメンバ変数に値をセット
    /// 文字列の場合キャストできるものは変換する
    /// 数値の場合キャストできなければ文字列を変換する
    /// 型が一致しなければ0、もしくは空文字列で埋められる
    /// ハッシュのかけられている項目では使えない
    /// </summary>
    /// <param name='key'>
    /// 辞書データ.メンバ変数と一致する項目
    /// </param>
    /// <param name='data'>
    /// 値のデータ
    /// </param>
    private void SetMember(string key, object data)
    {
        System.Type type;
        bool isField = true;
        FieldInfo fieldInfo = null;
        PropertyInfo propertyInfo = null;

        // Fields are searched first, so when a field and a property match the same key the field
        // wins; IgnoreCase lets the key "Name" fill the field name.
        fieldInfo = this.GetType().GetField(key, BindingFlags.Public|BindingFlags.Instance|BindingFlags.IgnoreCase);
        if (fieldInfo == null)
        {
            propertyInfo = this.GetType().GetProperty(key, BindingFlags.Public|BindingFlags.Instance|BindingFlags.IgnoreCase);
            if (propertyInfo == null) return;
            type = propertyInfo.PropertyType;
            isField = false;
        }
        else
        {
            type = fieldInfo.FieldType;
        }

        // List members always receive a newly built list, with each source element converted to
        // the list's element type.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            // The source must be exactly List<object>; any other list type gives null here and is
            // tested against the dictionary branch instead.
            List<object> srcList = data as List<object>;

            Type memberType = type.GetGenericArguments()[0];
            Type listType = typeof(List<>).MakeGenericType(new Type[]{memberType} );
            object addInstance = Activator.CreateInstance(listType );

            MethodInfo mi = listType.GetMethod("Add");

            if (srcList != null)
            {
                foreach (var item in srcList)
                {
                    object convertedData = CovertType(item, memberType, key);
                    mi.Invoke(addInstance, new object[] { convertedData });
                }
            }
            else if (data != null && data.GetType().IsGenericType && data.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                // A dictionary source contributes only its values, in enumeration order, and its
                // keys are dropped; a dictionary that is not Dictionary<string, object> throws on
                // this cast.
                Dictionary<string, object> dic = (Dictionary<string, object>)data;
                foreach (var item in dic)
                {
                    KeyValuePair<string, object> keyValue = (KeyValuePair<string, object>)item;
                    object convertedData = CovertType(keyValue.Value, memberType, key);
                    mi.Invoke(addInstance, new object[] { convertedData });
                }
            }
            // When the source is neither a list nor a dictionary, the member still gets an empty
            // list, which replaces its previous value.
            if (isField)
            {
                fieldInfo.SetValue(this, addInstance);
            }
            else
            {
                propertyInfo.SetValue(this, addInstance, null);
            }

        }
        else
        {
            if (isField)
            {
                fieldInfo.SetValue(this, CovertType(data, type, key));
            }
            else
            {
                propertyInfo.SetValue(this, CovertType(data, type, key), null);
            }
        }
    }

    /// <summary>
    /// メンバに定義された型に応じて、受け取ったデータをキャスト
    /// </summary>
    /// <returns>
    /// The type.
    /// </returns>
    /// <param name='data'>
    /// Data.
    /// </param>
    /// <param name='type'>
    /// Type.
    /// </param>
    /// <param name='key'>
    /// Key.
    /// </param>
    private object CovertType(object data, System.Type type, string key)
    {
        // Dispatches on the member's type; the numeric branches parse the string form first, so
        // the value 12 and the string "12" both convert.
        if (type == typeof(uint))
        {
            //============================================================
            //-                                          to Uint32 (UInt)
            //============================================================
            if (data == null)
            {
                //0で返す
                return (uint)0;
            }

            uint tmp;
            //数値変換チェック
            if (uint.TryParse(Convert.ToString(data), out tmp))
            {
                return Convert.ToUInt32(data);
            }
            else
            {
                // Non-numeric input is checked against bool.ToString output: "True" gives 1,
                // "False" and any other text give 0.
                string str = Convert.ToString(data);
                if (str == "False")
                {
                    return (uint)0;
                }
                else if (str == "True")
                {
                    return (uint)1;
                }
                else
                {
                    return (uint)0;
                }
            }
        }
        else if (type == typeof(int) || type.IsEnum)
        {
            //============================================================
            //-                                                to Int32 (Int)
            //============================================================
            if (data == null)
            {
                //0で返す
                return 0;
            }

            int tmp;
            //数値変換チェック
            if (int.TryParse(Convert.ToString(data), out tmp))
            {
                return Convert.ToInt32(data);
            }
            else
            {
                string str = Convert.ToString(data);
                if (str == "False")
                {
                    return 0;
                }
                else if (str == "True")
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        else if (type == typeof(long))
        {
            if (data == null)
            {
                return 0;
            }
            long tmp;
            // Text that is not a whole number, such as "abc", gives 0.
            if (long.TryParse(Convert.ToString(data), out tmp))
            {
                return  Convert.ToInt64(data);
            }
            else
            {
                return (long)0;
            }
        }
        else if (type == typeof(string))
        {
            return (data == null) ? string.Empty : Convert.ToString(data);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            return CovertTypeDictionary(data, type);
        }
        else if (type == typeof(float) || type == typeof(double))
        {
            if (data == null)
            {
                return 0f;
            }

            float tmp;

            // Values that do not parse as float, such as "abc", give 0.
            if (float.TryParse(Convert.ToString(data), out tmp))
            {
                return Convert.ToSingle(data);
            }
            else
            {
                return 0f;
            }
        }
        else if (type.IsSubclassOf(typeof(DictionaryToMember)))
        {
            if (data == null)
            {
                return null;
            }
            else
            {
                DictionaryToMember instance = DictionaryToMember.CreateInstanceMethod(type, null);
                instance.CreateMember(data as Dictionary<string, object>);
                return instance;
            }
        }
        else if (type.IsClass)
        {
            // A value that is already of the target class is stored as it is, so the member shares
            // that object with the source.
            if (data != null && type.IsInstanceOfType(data))
            {
                return data;
            }
            // Arrays are built from a List<object>, converting each element recursively; any other
            // source gives a zero-length array.
            if (type.IsArray)
            {
                List<object> srcList = data as List<object>;
                Array array = Array.CreateInstance(type.GetElementType(), srcList == null ? 0 : srcList.Count);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(CovertType(srcList[i], type.GetElementType(), key), i);
                }
                return array;
            }
            // Any other class gets a new instance from its parameterless constructor, and the data
            // is discarded.
            return type.InvokeMember(null, BindingFlags.CreateInstance, null, null, new object[] { });
        }
        else if(type == typeof(bool))
        {
            if (data == null)
            {
                //falseで返す
                return false;
            }

            int tmp;
            //数値変換チェック
            if (int.TryParse(Convert.ToString(data), out tmp))
            {
                // Numbers above 0 are true and 0 or negative numbers are false; for example "2"
                // gives true and "-1" gives false.
                return (Convert.ToInt32(data) > 0) ? true : false;
            }
            else
            {
                string str = Convert.ToString(data);
                if (str == "False")
                {
                    return false;
                }
                else if (str == "True")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        // Types that no branch handles, such as short or a struct, receive the raw data unchanged.
        return data;
    }

    /// <summary>
    /// A null data gives an empty dictionary of the member's type.
    /// </summary>
    private object CovertTypeDictionary(object data, System.Type type)
    {
        if (data == null)
        {
            return Activator.CreateInstance(type);
        }

        Type keyType = type.GetGenericArguments()[0];
        Type valueType = type.GetGenericArguments()[1];

        Type dataType = data.GetType();
        
        // A string source yields an empty dictionary only for string-to-string or string-to-object
        // members; other key and value types fall to the final return.
        if (dataType == typeof(string))
        {
            if( keyType == typeof(string) && valueType == typeof(string) )
            {
                return new Dictionary<string, string>();
            }
            else if (keyType == typeof(string) && valueType == typeof(object))
            {
                return new Dictionary<string, object>();
            }
        }
        else if (dataType.GetGenericTypeDefinition()  == typeof(List<>))
        {
            List<object> srcList = data as List<object>;
            if (srcList.Count == 0)
            {
                Type MemberType = typeof(Dictionary<,>).MakeGenericType(new Type[] { keyType, valueType });
                object instance = Activator.CreateInstance(MemberType, null);
                return instance;
            }
        }
        else if (dataType.GetGenericTypeDefinition()  == typeof(Dictionary<,>))
        {
            Type keyType2 = dataType.GetGenericArguments()[0];
            Type valueType2 = dataType.GetGenericArguments()[1];

            // When key and value types match, the entries are copied into a new dictionary, so the
            // member does not share the source instance. Otherwise each key and value is converted
            // to the member's types.
            if (keyType == keyType2 && valueType == valueType2)
            {
                Type DicType = typeof(Dictionary<,>).MakeGenericType(new Type[] { keyType, valueType });
                return Activator.CreateInstance(DicType, new object[] { data });
            }
            // Dictionary.Add throws on duplicate converted keys; for example source keys "1" and
            // "01" converted to int both become 1.
            System.Collections.IDictionary dic = (System.Collections.IDictionary)Activator.CreateInstance(type);
            foreach (System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)data)
            {
                dic.Add(CovertType(entry.Key, keyType, null), CovertType(entry.Value, valueType, null));
            }
            return dic;
        }
        // Any other case returns Dictionary<string, object> whatever the member's declared type.
        return new Dictionary<string, object>();
    }

    public virtual object Clone()
    {
        // The copy is shallow: lists, arrays and nested objects are shared with the original.
        DictionaryToMember clone = (DictionaryToMember)MemberwiseClone();
        return clone;
    }

    public static implicit operator bool(DictionaryToMember _obj)
    {
        // Lets an instance be tested as a condition, true whenever the reference is not null;
        // ReferenceEquals keeps any overloaded equality out of the check.
        return ! ReferenceEquals(_obj, null);
    }
}
