/*
 * Picks where each asset bundle is read from: a copy in the update folder under the app's
 * persistent data path wins over the copy packed inside the application archive. Init derives that
 * update folder from Application.persistentDataPath. SaveAssetBundle writes downloaded bytes there
 * and checks them against an expected MD5. DelAssetBundle removes one updated file and
 * ResetUpdateFolder removes the whole folder, after which lookups fall back to the packed copies.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class AssetBundleManage
{
    //包内原始资源路径
    public static readonly string s_ABOriginalPathURL = "jar:file://" + Application.dataPath + "!/assets/";

    //下载成功的更新路径
    public static string s_MemPath = string.Empty;
    public static string s_ABLocalPath = string.Empty;
    public static void Init()
    {
        // Init must run first; until then s_ABLocalPath is empty and every update path comes out
        // relative.
        // The app's own files folder (on the device /data/data/<bundle name>/files).
        s_MemPath = Application.persistentDataPath;

        s_ABLocalPath = s_MemPath + "/UpdateRes/";
        Debug.Log("AssetBundleManage.s_MemPath: " + s_MemPath);
    }


    /// <summary>
    /// 取MD5值
    /// </summary>
    public static string GetMD5(string resName)
    {
        FileInfo fileone = new FileInfo(resName);
        if (fileone.Exists)
        {
            FileStream file1 = new FileStream(resName, FileMode.Open, FileAccess.Read, FileShare.Read);
            MD5CryptoServiceProvider MD5one = new MD5CryptoServiceProvider();
            //计算哈希值  
            byte[] hash = MD5one.ComputeHash(file1);
            file1.Close();
            // BitConverter.ToString gives uppercase hex pairs joined by dashes, such as "0A-1B-…",
            // so callers must normalise the text before comparing it.
            return BitConverter.ToString(hash);
        }
        // Null means the file does not exist, and callers treat that as a failed check.
        return null;
    }
    public static string GetAssetBundlePathUrl(string resName)
    {
        // The same relative name is tried in the update folder first and only then in the archive.
        FileInfo UpdateAssetBundle = new FileInfo(s_ABLocalPath + resName);
        if (UpdateAssetBundle.Exists)
        {
            return ("file:///" + s_ABLocalPath + resName);
        }
        else
        {
            return (s_ABOriginalPathURL + resName);
        }
    }

    public static void DelAssetBundle(string path)
    {
        FileInfo UpdateAssetBundle = new FileInfo(s_ABLocalPath + path);
        if (UpdateAssetBundle.Exists)
        {
            UpdateAssetBundle.Delete();
        }
    }


    public static void ResetUpdateFolder()
    {
        if (Directory.Exists(s_ABLocalPath))
        {
            Debug.LogWarning("ResetUpdateFolder ABUpdatePath:" + s_ABLocalPath);
            Directory.Delete(s_ABLocalPath, true);
        }
    }

    public static bool SaveAssetBundle(string path, WWW www, string md5)
    {
        UICommon.CheckCreateFolder(s_ABLocalPath, path);
        FileInfo UpdateAssetBundle = new FileInfo(s_ABLocalPath + path);

        if (UpdateAssetBundle.Exists)
        {
            UpdateAssetBundle.Delete();
        }
        Stream sw = UpdateAssetBundle.Create();
        // Only the first bytesDownloaded bytes of the response are written.
        sw.Write(www.bytes, 0, www.bytesDownloaded);
        sw.Close();
        sw.Dispose();

        string curMD5 = GetMD5(s_ABLocalPath + path);

        if (curMD5 != null)
        {
            // "0A-1B" becomes "0a1b" here, so the expected md5 must already be lowercase hex
            // without dashes.
            curMD5 = curMD5.Replace("-", string.Empty);
            curMD5 = curMD5.ToLower();
            // The comparison is ordinal and case-sensitive, and on a mismatch the written file
            // stays on disk.
            if (!md5.Equals(curMD5))
            {
                return false;
            }
            return true;
        }
        return false;
    }

}
