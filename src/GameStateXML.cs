/*
 * Turns objects into encrypted text for saved game state and back, and moves that text to and from
 * files. SerializeObject writes XML with XmlSerializer into a UTF-8 buffer, then encrypts it
 * through the 256-bit-block Rijndael path under stateKey and stateIv, which yields Base64.
 * DeserializeObject decrypts first and then parses. The 128 and 256 paths share CBC with zero
 * fill: the 128 path runs through RijndaelManaged and the 256 path through BouncyCastle. Callers
 * pair SerializeObject with CreateXML, and LoadXML with DeserializeObject.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System;


public static class GameStateXML
{
    /// <summary>
    /// Each key and IV string is turned into bytes with UTF-8, so its byte count becomes the key or
    /// IV length the cipher receives. The 256 path needs a 32-byte IV to match its block.
    /// </summary>
    public const string KEY32 = "KEY_PLACEHOLDER_0123456789ABCDEF";
    public const string IV32 = "IV_PLACEHOLDER__0123456789ABCDEF";
    public const string KEY16 = "KEY_PLACEHOLDER_";
    public const string IV16 = "IV_PLACEHOLDER__";
    /// <summary>
    /// Read once, when the class is first used, with KEY32 and IV32 passed as the second argument.
    /// Every SerializeObject and DeserializeObject call uses this pair, so data saved under one
    /// pair only decrypts under the same pair.
    /// </summary>
    static readonly string stateKey = GameSettings.Get("GAME_STATE_KEY", KEY32);
    static readonly string stateIv = GameSettings.Get("GAME_STATE_IV", IV32);


    public static string UTF8ByteArrayToString(Byte[] bytes)
    {
        var enc = new UTF8Encoding();
        return enc.GetString(bytes);
    }

    public static Byte[] StringToUTF8ByteArray(string xmlString)
    {
        var enc = new UTF8Encoding();
        return enc.GetBytes(xmlString);
    }

    /// <summary>
    /// แบบไม่สนใจคลาสย่อย
    /// </summary>
    public static string SerializeObject(object _object, Type type)
    {
        return SerializeObject(_object, new XmlSerializer(type));
    }

    /// <summary>
    /// แบบระบุคลาสย่อย
    /// </summary>
    public static string SerializeObject(object _object, Type type, Type[] exTypes)
    {
        return SerializeObject(_object, new XmlSerializer(type, exTypes));
    }

    /// <summary>
    /// Both public overloads land here with a fresh serializer. The XML bytes are read back through
    /// writer.BaseStream, which is the same MemoryStream, and are encrypted before the streams
    /// close.
    /// </summary>
    private static string SerializeObject(object _object, XmlSerializer xs)
    {
        string encryptedString;
        using (MemoryStream stream = new MemoryStream())
        using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
        {
            xs.Serialize(writer, _object);
            encryptedString = UTF8ByteArrayToString(((MemoryStream)writer.BaseStream).ToArray());
            encryptedString = EncryptRJ256(encryptedString, stateKey, stateIv);
        }

        return encryptedString;
    }

    public static object DeserializeObject(string xmlizedString, Type type)
    {
        return DeserializeObject(xmlizedString, new XmlSerializer(type));
    }

    public static object DeserializeObject(string xmlizedString, Type type, Type[] exTypes)
    {
        return DeserializeObject(xmlizedString, new XmlSerializer(type, exTypes));
    }

    private static object DeserializeObject(string xmlizedString, XmlSerializer xs)
    {
        // Decryption comes first because the stored string is Base64 ciphertext. The TrimEnd in
        // DecryptRJ strips the zero fill, so the parser sees no trailing NUL characters.
        xmlizedString = DecryptRJ256(xmlizedString, stateKey, stateIv);

        object _object;
        using (MemoryStream stream = new MemoryStream(StringToUTF8ByteArray(xmlizedString)))
        using (XmlTextReader reader = new XmlTextReader(stream))
        {
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            reader.Normalization = true;
            // With no resolver, the reader does not fetch external resources that the XML refers
            // to.
            reader.XmlResolver = null;
            _object = xs.Deserialize(reader);
        }

        return _object;
    }

    public static string EncryptRJ256(string prmText, string prmKey = KEY32, string prmIv = IV32)
    {
        return EncryptRJ(prmText, prmKey, prmIv, 256);
    }

    /// <summary>
    /// エンコード（暗号化）
    /// </summary>
    public static string EncryptRJ128(string prmText, string prmKey = KEY16, string prmIv = IV16)
    {
        return EncryptRJ(prmText, prmKey, prmIv, 128);
    }

    /// <summary>
    /// エンコード（暗号化）
    /// </summary>
    private static string EncryptRJ(string prmText, string prmKey, string prmIv, int size)
    {
        // Size 256 goes to the BouncyCastle routine. Any other size, such as 128 from
        // EncryptRJ128, reaches RijndaelManaged with BlockSize set to it.
        if (size == 256)
            return Convert.ToBase64String(Rijndael256(true, prmKey, prmIv, Encoding.UTF8.GetBytes(prmText)));
        var rijndael = new RijndaelManaged();

        // Zeros padding fills the last block with zero bytes and adds nothing when the text
        // already fills whole blocks, which is why decryption only trims NUL characters. A
        // plaintext that itself ends in NUL characters comes back without them.
        rijndael.Padding = PaddingMode.Zeros;
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = size;
        rijndael.BlockSize = size;

        byte[] key = Encoding.UTF8.GetBytes(prmKey);
        byte[] iv = Encoding.UTF8.GetBytes(prmIv);

        var encryptor = rijndael.CreateEncryptor(key, iv);

        //暗号化文字列保存用のストリーム
        using (var msEncrypt = new MemoryStream())
        using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
        {
            //文字列をバイト型配列に変換
            byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(prmText);

            //暗号化する
            csEncrypt.Write(strBytes, 0, strBytes.Length);
            // FlushFinalBlock writes the padded last block into msEncrypt; reading the array
            // before this call would miss that block.
            csEncrypt.FlushFinalBlock();

            //暗号化されたデータを取得
            byte[] encrypted = msEncrypt.ToArray();

            //Base64で文字列に変換して結果を返す
            return Convert.ToBase64String(encrypted);
        }
    }

    public static string DecryptRJ256(string prmText, string prmKey = KEY32, string prmIv = IV32)
    {
        return DecryptRJ(prmText, prmKey, prmIv, 256);
    }

    /// <summary>
    /// デコード（複合化）
    /// </summary>
    /// <param name="prmText">暗号化された文字列</param>
    /// <returns>復号化された文字列</returns>
    public static string DecryptRJ128(string prmText, string prmKey = KEY16, string prmIv = IV16)
    {
        return DecryptRJ(prmText, prmKey, prmIv, 128);
    }

    /// <summary>
    /// .NET の Rijndael はブロック長 128 のみなので、ブロック長 256 は BouncyCastle の Rijndael で同じ CBC・ゼロ埋めを行う
    /// </summary>
    private static byte[] Rijndael256(bool encrypt, string prmKey, string prmIv, byte[] data)
    {
        // Buffered CBC with no padding scheme of its own, so the input must already be a whole
        // number of 32-byte blocks.
        var cipher = new Org.BouncyCastle.Crypto.BufferedBlockCipher(new Org.BouncyCastle.Crypto.Modes.CbcBlockCipher(new Org.BouncyCastle.Crypto.Engines.RijndaelEngine(256)));
        cipher.Init(encrypt, new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(new Org.BouncyCastle.Crypto.Parameters.KeyParameter(Encoding.UTF8.GetBytes(prmKey)), Encoding.UTF8.GetBytes(prmIv)));
        // Rounds the length up to the next multiple of 32 and leaves the extra bytes zero. For
        // example, 45 bytes become (45 + 31) / 32 * 32 = 64, 64 bytes stay 64, and empty input
        // stays empty.
        byte[] input = new byte[(data.Length + 31) / 32 * 32];
        Array.Copy(data, input, data.Length);
        return cipher.DoFinal(input);
    }

    /// <summary>
    /// デコード（複合化）
    /// </summary>
    /// <param name="prmText">暗号化された文字列</param>
    /// <returns>復号化された文字列</returns>
    private static string DecryptRJ(string prmText, string prmKey, string prmIv, int size)
    {
        // Decodes the Base64, decrypts with the same routine and trims the trailing NUL characters
        // left by the zero fill.
        if (size == 256)
            return Encoding.UTF8.GetString(Rijndael256(false, prmKey, prmIv, Convert.FromBase64String(prmText))).TrimEnd('\0');
        var rijndael = new RijndaelManaged();

        rijndael.Padding = PaddingMode.Zeros;
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = size;
        rijndael.BlockSize = size;

        byte[] key = Encoding.UTF8.GetBytes(prmKey);
        byte[] iv = Encoding.UTF8.GetBytes(prmIv);

        var decryptor = rijndael.CreateDecryptor(key, iv);

        //文字列をBase64でバイト配列に変換します
        byte[] encrypted = Convert.FromBase64String(prmText);

        //複合化したデータを受け取る配列を作成します
        byte[] decrypted = new byte[encrypted.Length];

        //複合化したデータを受け取るストリーム
        using (MemoryStream msDecrypt = new MemoryStream(encrypted))
        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
        {
            //複合化します
            csDecrypt.Read(decrypted, 0, decrypted.Length);

            //バイト配列の文字列を返します
            return System.Text.Encoding.UTF8.GetString(decrypted).TrimEnd('\0');
        }
    }
 
    /// <summary>
    /// XMLデータ作成
    /// </summary>
    /// <param name="_fileName">保存先入り</param>
    /// <param name="_data">保存データ</param>
    public static void CreateXML(string _fileName, string _data)
    {
        // Any existing file is removed before CreateText writes the string as UTF-8 text.
        FileInfo fileInfo = new FileInfo(_fileName);
        if (fileInfo.Exists) File.Delete(fileInfo.FullName);

        using (StreamWriter sw = fileInfo.CreateText())
        {
            sw.Write(_data);
            sw.Close();
        }
    }



    /// <summary>
    /// XMLデータ読込
    /// </summary>
    /// <param name="_fileName">読込データ</param>
    public static string LoadXML(string _fileName)
    {

        // Returns the whole file as one string, for DeserializeObject to decrypt.
        using (StreamReader sr = File.OpenText(_fileName))
        {
            string temp = sr.ReadToEnd();
            sr.Close();
            return temp;
        }
    }
}
