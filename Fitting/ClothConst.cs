/**
描述：常量定义
适用：手机游戏网络模型制作

*/

using UnityEngine;

using System;
using System.Text;
using System.Security.Cryptography;

public sealed class ClothConst {
    /// <summary>
    /// Garment level codes compared against ClothControl.Level: the T_ codes (7, 32, 42) halve the
    /// front and back depth for a body and double its repeat depth in MeshPolygon, and T_KuZi alone
    /// enables waist snapping.
    /// </summary>
    public static readonly int Z_KuZi = 5;
    public static readonly int Z_N_ChenShan = 6;
    public static readonly int T_KuZi = 7;
    public static readonly int Z_W_ChenShan = 10;
    public static readonly int Z_WaiTao = 30;
    public static readonly int T_WaiTao = 32;
    public static readonly int Z_DaYI = 40;
    public static readonly int T_DaYi = 42;


	/// <summary>
	/// Decode uses only the first eight characters, as both the DES key and the IV, so this string
	/// must hold at least eight characters.
	/// </summary>
	public static readonly string Key ="YOUR_DES_KEY_HERE";


    /// <summary> 
    /// 解密DES
    /// </summary>
    /// <param name="data">有DES加密的字符串</param>
    /// <returns>明文字符串</returns>
    public static string Decode(string data, bool isUTF8 = false) {
        byte[] byKey = null;
        byte[] byIV = null;
        byte[] toDecryptArray;
        // Input that is not valid Base64 returns null, but a wrong key or bad padding throws from
        // ReadToEnd instead.
        try {
            toDecryptArray = Convert.FromBase64String(data);
        }
        catch {
            return null;
        }

        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
       
        // isUTF8 only changes how the key characters become bytes; the StreamReader decodes the
        // plaintext with its default encoding either way.
        if (isUTF8) {
            byKey = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            byIV = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));
        }
        else {
            byKey = System.Text.Encoding.ASCII.GetBytes(Key.Substring(0, 8));
            byIV = System.Text.Encoding.ASCII.GetBytes(Key.Substring(0, 8));
        }
        des.Key = byKey;     
        des.IV = byIV;
        
        System.IO.MemoryStream ms = new System.IO.MemoryStream(toDecryptArray);
        System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read);
        System.IO.StreamReader sr = new System.IO.StreamReader(cs);
        return sr.ReadToEnd();
    } 

}
