/*
 * Saves and loads objects as XML, as base64 text of BinaryFormatter output, or as XML through DES
 * encryption. It also loads base64 binaries from Resources or from a WWW download. Each Load
 * method takes the target by ref and replaces it with the decoded object. The XML loads use the
 * current object's runtime type, so the argument must already be a non-null instance of the stored
 * type. Only the WWW loader limits which types may be created, through DataBinder.
 */
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;
using System.Text;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
public class SaveManager {
    public static void Save<T>(T obj, string path)
    {
        // The serializer is built from obj's runtime type rather than T, so a derived object keeps
        // its own members. FileMode.Create replaces any existing file.
        XmlSerializer serializer = new XmlSerializer(obj.GetType());
        using FileStream stream = new FileStream(path, FileMode.Create);
        serializer.Serialize(stream, obj);
        stream.Close();
    }

    public static void SaveWithBinaryFormatter<T>(T obj, string path) 
    { 
        MemoryStream ms= new MemoryStream(); 
        BinaryFormatter bf = new BinaryFormatter(); 
        bf.Serialize(ms, obj); 
        // Stored as base64 text so that LoadWithBinaryFormatter can read it back with
        // File.ReadAllText.
        string base64Text = Convert.ToBase64String(ms.GetBuffer()); 
        File.WriteAllText(path, base64Text); 
    }
    public static void EncryptedSave<T>(T obj, string path)
    {
        string key = "CHANGEME";

        XmlSerializer serializer = new XmlSerializer(obj.GetType());

        FileStream stream = new FileStream(path, FileMode.Create);

        DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
        // DES needs an 8-byte key and IV, so the string must be eight ASCII characters.
        // EncryptedLoad must use the same string, or the file cannot be read back.
        cryptic.Key = ASCIIEncoding.ASCII.GetBytes(key);
        cryptic.IV = ASCIIEncoding.ASCII.GetBytes(key);

        ICryptoTransform desencrypt = cryptic.CreateEncryptor();


        // Disposing the CryptoStream writes the final padded block, so the file is complete only
        // after this using block ends.
        using (CryptoStream crypto = new CryptoStream(stream, desencrypt, CryptoStreamMode.Write))
        {
            serializer.Serialize(crypto, obj);
        }

        stream.Close();
    }

    public static void Load<T>(ref T obj, string path)
    {
        // obj must be non-null, because its runtime type chooses the serializer.
        XmlSerializer deserializer = new XmlSerializer(obj.GetType());
        using FileStream stream = new FileStream(path, FileMode.Open);
        obj = (T)deserializer.Deserialize(stream);
        stream.Close();
    }

    public static void LoadBinFromAssets<T>(ref T obj, string path)
    { 
        // The path is relative to a Resources Binaries folder and given without an extension. A
        // missing or non-text asset makes the cast return null, and reading text then throws.
        string data = (Resources.Load("Binaries/" + path) as TextAsset).text; 
        MemoryStream ms = new MemoryStream(Convert.FromBase64String(data)); 
        BinaryFormatter bf = new BinaryFormatter(); 
        obj = (T)bf.Deserialize(ms); 
    }

    /// <summary>
    /// Lets the binary formatter make only the game's own data types, the lists of them and of
    /// numbers, so downloaded data that names any other type is refused.
    /// </summary>
    class DataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !isDataType(type))
                throw new SerializationException("Not a game data type: " + typeName);
            return type;
        }

        static bool isDataType(Type type)
        {
            if (type.IsArray)
                return isDataType(type.GetElementType());
            if (type.IsGenericType)
                return type.GetGenericTypeDefinition() == typeof(List<>) && isDataType(type.GetGenericArguments()[0]);
            // Example: int[] and List<int> pass through the array and List rules down to a
            // primitive, while a Dictionary or any other non-List generic is refused.
            return type.IsPrimitive || type.Assembly == typeof(SaveManager).Assembly;
        }
    }

    public static void LoadBinFromWWW<T>(ref T obj, WWW www)
    {
        string data = www.text;
        MemoryStream ms = new MemoryStream(Convert.FromBase64String(data));
        // Only this loader installs DataBinder, so data that names any type outside its rule makes
        // Deserialize throw SerializationException.
        BinaryFormatter bf = new BinaryFormatter { Binder = new DataBinder() };
        obj = (T)bf.Deserialize(ms);
    }

    public static void LoadWithBinaryFormatter<T>(ref T obj, string path) 
    { 
        // A missing file leaves obj unchanged instead of throwing.
        if (File.Exists(path)) 
        { 
            string base64Text = File.ReadAllText(path); 
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64Text)); 
            BinaryFormatter bf = new BinaryFormatter(); 
            obj = (T)bf.Deserialize(ms); 
        } 
    }

    public static void EncryptedLoad<T>(ref T obj, string path)
    {
        string key = "CHANGEME";

        XmlSerializer serializer = new XmlSerializer(obj.GetType());

        FileStream stream = new FileStream(path, FileMode.Open);


        DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
        cryptic.Key = ASCIIEncoding.ASCII.GetBytes(key);
        cryptic.IV = ASCIIEncoding.ASCII.GetBytes(key);

        // Mirrors EncryptedSave: the same key and IV bytes, with a decryptor in place of an
        // encryptor.
        ICryptoTransform desdecrypt = cryptic.CreateDecryptor();


        using (CryptoStream crypto = new CryptoStream(stream, desdecrypt, CryptoStreamMode.Read))
        {
            obj = (T)serializer.Deserialize(crypto);
        }

        stream.Close();

    }

   
}
