/*
 * Loads and caches Unity objects by "path/fileName". On a cache miss it tries Resources.Load, then
 * a file at the same relative path under the persistent data folder. That file is read raw or
 * decrypted with the shared DES provider, turned into an AssetBundle and reduced to its main
 * asset. InitializeCryptoProvider must run before encrypted files are loaded, since cryptoProvider
 * starts null. EncryptFile produces the files DecryptFile reads, and DecryptMemory applies the
 * same check-then-decrypt steps to a TextAsset's bytes.
 */
using System;
using System.IO;

using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/**
* @brief Resource 객체 캐싱 시스템 
*/

public class ObjectPoolManager : MonoBehaviour
{
    /// <summary>
    /// Resource 캐싱 Database
    /// </summary>
    static Dictionary<string, UnityEngine.Object> resourcePoolDatabase = new Dictionary<string, UnityEngine.Object>();

    static readonly string SECRET_KEY = "CHANGEME";
    /// <summary>
    /// Shared by every DecryptFile call from ResourceLoad; it stays null until
    /// InitializeCryptoProvider, which creates it once and ignores later calls.
    /// </summary>
    public static DESCryptoServiceProvider cryptoProvider = null;

    /// <summary>
    /// Resource 캐신 데이타 Release.
    /// </summary>
    public static void Release()
    {
        resourcePoolDatabase.Clear();
    }

    /// <summary>
    /// 리소스 객체를 캐싱시스템을 이용하여 가져온다. (Path를 제외하고 파일이름만 적는다.)
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static UnityEngine.Object GetResource(string path, string fileName, FileType fileType = FileType.prefab)
    {
        UnityEngine.Object targetResource = null;
        // Failed loads are cached as null, and a null hit is treated as a miss, so a missing
        // resource is retried on every call.
        resourcePoolDatabase.TryGetValue(path + "/" + fileName, out targetResource);
        if (null == targetResource)
        {
            targetResource = ResourceLoad(path + "/" + fileName, fileType);
            resourcePoolDatabase[path + "/" + fileName] = targetResource;
        }

        return targetResource;
    }

    static UnityEngine.Object ResourceLoad(string filePath, FileType fileTypeforLoadEditor = FileType.prefab)
    {

            // Resources is checked first, so an asset built into the app shadows a downloaded file
            // with the same path.
            UnityEngine.Object loadObject = Resources.Load(filePath);
            if (null != loadObject)
                return loadObject;

            string diskPatchPath = ResourcePath.PatchFileFullPathFromDisk + "/" ;
            AssetBundle assetBundle = null;
            byte[] bytes = null;
            // The encrypted branch goes through DecryptFile, which also accepts files that turn
            // out to be unencrypted.
            if (Common.IsEncryptDir(diskPatchPath + filePath))
            {
                bytes = DecryptFile(diskPatchPath + filePath + "", cryptoProvider);
            }
            else if (File.Exists(diskPatchPath + filePath))
            {
                FileStream fs = File.Open(diskPatchPath + filePath, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);
                bytes = br.ReadBytes((Int32)fs.Length);
               
                br.Close();
                fs.Close();
            }

            // No bytes means the file was missing or decryption failed, so the load is reported
            // and null returned.
            if (bytes == null)
            {
                Debug.LogError("Load fail assetbundle-file. : " + filePath);
                return null ;
            }

            assetBundle = AssetBundle.LoadFromMemory(bytes);

            if (null != assetBundle)
            {
                // mainAsset is read before Unload(false), which frees the bundle but keeps already
                // loaded objects alive.
                var assetBundleObject = assetBundle.mainAsset;

                assetBundle.Unload(false);
                Debug.Log("AssetBundle " + diskPatchPath+filePath);
                return assetBundleObject;

            }
            else
            {
                Debug.LogError("Not found resource. : " + filePath);
            }

            return null;
    }

    public static void InitializeCryptoProvider()
    {
        if (null != cryptoProvider)
            return;

        cryptoProvider = new DESCryptoServiceProvider();
        // DES requires an 8-byte Key and IV, so SECRET_KEY must encode to exactly 8 ASCII bytes or
        // these setters throw.
        cryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes(SECRET_KEY);
        cryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes(SECRET_KEY);
    }
    public static void EncryptFile(string targetFilePath, string cryptoFilePath, SymmetricAlgorithm key)
    {
        if (!File.Exists(targetFilePath))
        {
            Debug.LogError("Not found file." + targetFilePath);
            return;
        }

        FileStream fs = File.Open(targetFilePath, FileMode.Open);
        BinaryReader br = new BinaryReader(fs);
        FileStream fsEncrypt = new FileStream(cryptoFilePath, FileMode.Create, FileAccess.Write);

        CryptoStream encStream = new CryptoStream(fsEncrypt, key.CreateEncryptor(), CryptoStreamMode.Write);
        BinaryWriter bw = new BinaryWriter(encStream);       

        // The whole source file is read into memory and written through the encryptor in one call.
        bw.Write(br.ReadBytes((Int32)fs.Length));

        // Closing the writer and CryptoStream before the file stream flushes the final padded
        // block; closing the file first would leave the output truncated.
        bw.Close();
        encStream.Close();
        fsEncrypt.Close();
        br.Close();
        fs.Close();
    }

    public static byte[] DecryptFile(string cryptoFilePath, SymmetricAlgorithm key)
    {
        // A missing file returns null, which ResourceLoad reports as a failed load.
        if (!File.Exists(cryptoFilePath))
        {
            Debug.LogError("Not found file." + cryptoFilePath);
            return null;
        }

        #region 복호화가 끝났는지 판단.
        byte[] bResult = null;
        using (FileStream fsIN = File.Open(cryptoFilePath, FileMode.Open, FileAccess.Read))
        {
            using (BinaryReader brIN = new BinaryReader(fsIN))
            {
                try
                {
                    byte[] headBytes = new byte[16];
                    headBytes = brIN.ReadBytes(5);
                    // Unencrypted Unity asset bundles begin with the text Unity, so a matching
                    // five-byte header means the file is returned as is. A file under five bytes
                    // makes Substring throw, which is logged and falls through to decryption.
                    int findIndex = "Unity".IndexOf(System.Text.Encoding.UTF8.GetString(headBytes).Substring(0, 5));

                    if (-1 != findIndex)
                    {
                        // Seeking back to the start makes the returned bytes include the header.
                        brIN.BaseStream.Seek(0, SeekOrigin.Begin);

                        bResult = brIN.ReadBytes((Int32)fsIN.Length);                        

                        brIN.Close();
                        fsIN.Close();
                        return bResult;
                    }

                }
                catch (Exception e)
                {
                    Debug.LogError("Error LoadFile] " + e.ToString());
                }
                finally
                {
                    brIN.Close();
                    fsIN.Close();
                }
            }
        }
        #endregion
        #region 복호화.
        // The second pass reopens the file through the DES decryptor. Reading up to the ciphertext
        // length is enough, since padding only shrinks the plaintext, and ReadBytes stops at the
        // end of the stream.
        using (FileStream fsDecryptIN = File.Open(cryptoFilePath, FileMode.Open))
        {
            using (CryptoStream encStream = new CryptoStream(fsDecryptIN, key.CreateDecryptor(), CryptoStreamMode.Read))
            {
                using (BinaryReader brIN = new BinaryReader(encStream))
                {
                    try
                    {
                        bResult = brIN.ReadBytes((Int32)fsDecryptIN.Length);
                        return bResult;
                    }
                    catch (Exception e)
                    {
                        // A wrong key or corrupt data surfaces here as an exception, and the
                        // method then returns null.
                        Debug.LogError("Error DecryptFile] " + e.ToString());
                    }
                    finally
                    {
                        brIN.Close();
                        encStream.Close();
                        fsDecryptIN.Close();
                    }
                }
            }
        }
        #endregion
        return null;
    }
    

    /// <summary>
    /// Runs the same two passes as DecryptFile over MemoryStreams on the TextAsset's bytes instead
    /// of a file; there is no existence check, so targetObject must be non-null.
    /// </summary>
    public static byte[] DecryptMemory(TextAsset targetObject, SymmetricAlgorithm key)
    {

        #region 복호화가 끝났는지 판단.
        byte[] bResult = null;
        using (MemoryStream fsIN = new MemoryStream(targetObject.bytes))
        {
            using (BinaryReader brIN = new BinaryReader(fsIN))
            {
                try
                {
                    byte[] headBytes = new byte[16];
                    headBytes = brIN.ReadBytes(5);
                    int findIndex = "Unity".IndexOf(System.Text.Encoding.UTF8.GetString(headBytes).Substring(0, 5));

                    if (-1 != findIndex)
                    {
                        brIN.BaseStream.Seek(0, SeekOrigin.Begin);

                        bResult = brIN.ReadBytes((Int32)fsIN.Length);

                        brIN.Close();
                        fsIN.Close();
                        return bResult;
                    }

                }
                catch (Exception e)
                {
                    Debug.LogError("Error LoadFile] " + e.ToString());
                }
                finally
                {
                    brIN.Close();
                    fsIN.Close();
                }
            }
        }
        #endregion
        #region 복호화.
        using (MemoryStream fsDecryptIN = new MemoryStream(targetObject.bytes))
        {
            using (CryptoStream encStream = new CryptoStream(fsDecryptIN, key.CreateDecryptor(), CryptoStreamMode.Read))
            {
                using (BinaryReader brIN = new BinaryReader(encStream))
                {
                    try
                    {
                        bResult = brIN.ReadBytes((Int32)fsDecryptIN.Length);
                        return bResult;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error DecryptFile] " + e.ToString());
                    }
                    finally
                    {
                        brIN.Close();
                        encStream.Close();
                        fsDecryptIN.Close();
                    }
                }
            }
        }
        #endregion
        return null;
    }

}
