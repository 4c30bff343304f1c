/*
 * Extension helpers for colour and vector conversion, list and dictionary conveniences and texture
 * creation from image bytes. They also pack Unity vectors and textures into SmartFox SFSObject and
 * SFSArray data, build mock events and dump messages, and handle Unix-millisecond time. The SFS
 * vector helpers write and read components as floats in x, y, z(, w) order, so writer and reader
 * must agree on the vector size stored under a key. MockEvent builds the same "cmd"/"params" table
 * that SFXMessageAnalyzer reads back.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Util;
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

public static class ColorExtensions
{
    /// <summary>
    /// With reduce, each component is first divided by 255: (255, 128, 0, 255) becomes roughly (1,
    /// 0.502, 0, 1).
    /// </summary>
    public static Color AsColor(this Vector4 vec, bool reduce)
    {
        vec = reduce ? vec / 255f : vec;
        return new Color(vec.x, vec.y, vec.z, vec.w);
    }

    /// <summary>
    /// Same as the Vector4 form, but alpha is always 1.
    /// </summary>
    public static Color AsColor(this Vector3 vec, bool reduce)
    {
        vec = reduce ? vec / 255f : vec;
        return new Color(vec.x, vec.y, vec.z, 1f);
    }

    /// <summary>
    /// With augment, channels are scaled to 0–255 and truncated, not rounded: r = 0.5 gives 127.
    /// </summary>
    public static Vector3 AsVector3(this Color col, bool augment)
    {
        if (augment)
        {
            return new Vector3((int)(col.r * 255), (int)(col.g * 255), (int)(col.b * 255));
        }
        return new Vector3(col.r, col.g, col.b);
    }
}

public static class ListExtension
{
    /// <summary>
    /// Throws on an empty list, unlike FromEnd.
    /// </summary>
    public static T Last<T>(this List<T> list)
    {
        return list[list.Count - 1];
    }

    /// <summary>
    /// The index counts back from the end, 0 being the last item, and is clamped into range: with 3
    /// items, index 5 gives item 0 and index -2 gives item 2. A null or empty list returns
    /// default(T).
    /// </summary>
    public static T FromEnd<T>(this List<T> list, int index)
    {
        if (list == null || list.Count == 0)
            return default(T);
        return list[Mathf.Clamp(list.Count-1 - index, 0, list.Count - 1)];
    }

    /// <summary>
    /// A null list is ignored; Contains uses the type's equality, so values equal by Equals are
    /// skipped.
    /// </summary>
    public static void AddUnique<T>(this List<T> list, T value)
    {
        if (list == null || list.Contains(value))
            return;
        list.Add(value);
    }
}


public static class DictionaryExtensions
{
    /// <summary>
    /// Sets or replaces the value, so a repeated key never throws as Add would.
    /// </summary>
    public static void AddOverride<T, V>(this Dictionary<T, V> dictionary, T key, V value)
    {
        if (dictionary.ContainsKey(key))
            dictionary[key] = value;
        else
            dictionary.Add(key, value);
    }

    /// <summary>
    /// Creates the key's queue on first use with value as its only item; later values queue behind
    /// it.
    /// </summary>
    public static void AddEnqueue<T, V>(this Dictionary<T, Queue<V>> dictionary, T key, V value)
    {
        if (dictionary.ContainsKey(key))
            dictionary[key].Enqueue(value);
        else
            dictionary.Add(key, new Queue<V>(new List<V>() { value }));
    }
}

public static class TextureExtensions
{
    /// <summary>
    /// The texture starts at the given size in ARGB32 without mipmaps. LoadImage then decodes PNG
    /// or JPG bytes into it and resizes it to the image's own size.
    /// </summary>
    public static Texture2D Texture2DFromByteArray(this byte[] bytes, int width, int height, bool makeNonReadable)
    {
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.LoadImage(bytes, makeNonReadable);
        texture.Apply();

        return texture;
    }
}



public static class SFSObjectExtensions
{
    /// <summary>
    /// These overloads start a fresh array, so the result holds just this vector.
    /// </summary>
    public  static SFSArray PutVector3(this Vector3 Vec) 
    {
        return PutVector3(new SFSArray(), Vec);
    }
    public static SFSArray PutVector4(this Vector4 Vec)
    {
        return PutVector4(new SFSArray(), Vec);
    }

    /// <summary>
    /// Appends to an existing array and returns it, so calls can be chained.
    /// </summary>
    public static SFSArray PutVector3(this SFSArray arr, Vector3 Vec) 
    {
        arr.AddFloat(Vec.x);
        arr.AddFloat(Vec.y);
        arr.AddFloat(Vec.z);

        return arr;
    }

    public static SFSArray PutVector4(this SFSArray arr, Vector4 Vec)
    {
        arr.AddFloat(Vec.x);
        arr.AddFloat(Vec.y);
        arr.AddFloat(Vec.z);
        arr.AddFloat(Vec.w);

        return arr;
    }

    public static void PutVector3(this SFSObject obj, string key, Vector3 Vec)
    {
        obj.PutSFSArray(key, PutVector3(new SFSArray(), Vec));
    }

    public static void PutVector4(this SFSObject obj, string key, Vector4 Vec)
    {
        obj.PutSFSArray(key, PutVector4(new SFSArray(), Vec));
    }

    /// <summary>
    /// Each vector becomes its own nested three-float array, so the key holds an array of arrays in
    /// input order.
    /// </summary>
    public static void PutVector3Array(this SFSObject obj, string key, Vector3[] Vectors) 
    {
        SFSArray arr = new SFSArray();
        for (int i = 0; i < Vectors.Length; i++)
        {
            arr.AddSFSArray(PutVector3(new SFSArray(), Vectors[i]));
        }
        obj.PutSFSArray(key, arr);
    }

    public static void PutVector4Array(this SFSObject obj, string key, Vector4[] Vectors)
    {
        SFSArray arr = new SFSArray();
        for (int i = 0; i < Vectors.Length; i++)
        {
            arr.AddSFSArray(PutVector4(new SFSArray(), Vectors[i]));
        }
        obj.PutSFSArray(key, arr);
    }

    /// <summary>
    /// Reads the first three floats stored under key, so an array written by PutVector4 also reads,
    /// with w dropped.
    /// </summary>
    public static Vector3 GetVector3(this SFSObject obj, string key)
    {
        return GetVector3((SFSArray)obj.GetSFSArray(key));
    }

    public static Vector3 GetVector3(this SFSArray Obj) 
    {
        return new Vector3(Obj.GetFloat(0), Obj.GetFloat(1), Obj.GetFloat(2));
    }

    public static Vector4 GetVector4(this SFSObject obj, string key)
    {
        return GetVector4((SFSArray)obj.GetSFSArray(key));
    }

    public static Vector4 GetVector4(this SFSArray Obj)
    {
        return new Vector4(Obj.GetFloat(0), Obj.GetFloat(1),Obj.GetFloat(2), Obj.GetFloat(3));
    }

    /// <summary>
    /// Width and height are read from two int keys of the same object.
    /// </summary>
    public static Texture2D GetTexture2D(this SFSObject obj, string ByteArrayKey, string WidthKey, string HeightKey, bool makeNonReadable)
    {
        return obj.GetByteArray(ByteArrayKey).GetTexture2D(obj.GetInt(WidthKey), obj.GetInt(HeightKey), makeNonReadable);
    }

    public static Texture2D GetTexture2D(this SFSObject obj, string ByteArrayKey, int width, int height, string HeightKey, bool makeNonReadable)
    {
        return obj.GetByteArray(ByteArrayKey).GetTexture2D(width, height, makeNonReadable);
    }

    public static Texture2D GetTexture2D(this ByteArray bytes, int width, int height,  bool makeNonReadable)
    {
        return bytes.Bytes.Texture2DFromByteArray(width, height, makeNonReadable);
    }
    
}


public static class SmartFoxDump
{
  /// <summary>
  /// Wraps data as an "extensionResponse" event whose Params hold cmd and params, so code that
  /// reads extension responses can be given locally built data.
  /// </summary>
  public static BaseEvent MockEvent(this SFSObject _datatosend, string cmd)
    {
         BaseEvent e;
         System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            hashtable.Add("cmd", cmd);
            hashtable.Add("params", _datatosend);
            e = new BaseEvent("extensionResponse") { Params = hashtable };
        return e;
    }

    public static string Dump(this ISFSObject obj)
    {
        return obj.ToJson();

    }

    [Serializable]
    public class SFXMessageAnalyzer
    {
        [field: SerializeField]
        public string cmd { get; protected set; }
        
        [field: SerializeField]
        public SFSObject data { get; protected set; }

        /// <summary>
        /// Reads the two Params entries that MockEvent writes; an entry of another type throws at
        /// the cast.
        /// </summary>
        public SFXMessageAnalyzer(BaseEvent e) {
            cmd = (string)e.Params["cmd"];
            data = (SFSObject)e.Params["params"];
           
        }

        /// <summary>
        /// For objects that did not arrive as an event, cmd gets a placeholder label.
        /// </summary>
        public SFXMessageAnalyzer(SFSObject o)
        {
            cmd = "N.A. Debug Only";
            data = o;
            
        }

        public string Dump()
        {
           
            return ("Command: " + cmd + "\n" + data.Dump());
        }

    }

}

public static class DateTimeExtensions
{
    /// <summary>
    /// Unix epoch in UTC; every millisecond value here counts from it.
    /// </summary>
    public static DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long now
    {
        get { return (long)(DateTime.UtcNow - epochStart).TotalMilliseconds; }
    }

    /// <summary>
    /// Keeps the last nine digits of now, so it wraps back to 0 every 1,000,000,000 ms, about 11.6
    /// days.
    /// </summary>
    public static long nowModBig
    {
        get { return now % 1000000000L; }
    }

    public static DateTime ToDateTime(this long val)
    {
        return epochStart.AddMilliseconds(val);
    }

    /// <summary>
    /// Adds the local zone's UTC offset in force at the present moment, whatever time the value
    /// stands for.
    /// </summary>
    public static long OffsetUTCTimeForLocalTimeZone(this long UTCTime)
    {
        return UTCTime + (long)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMilliseconds;
    }

    /// <summary>
    /// Uses the same current offset; AddMilliseconds keeps DateTimeKind.Utc on the result although
    /// it shows local clock time.
    /// </summary>
    public static DateTime GetLocalTime()
    {
        DateTime utcNow = DateTime.UtcNow;
        return utcNow.AddMilliseconds(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMilliseconds);
    }
}
