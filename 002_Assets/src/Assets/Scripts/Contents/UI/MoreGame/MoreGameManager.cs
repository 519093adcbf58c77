/*
 * Fetches a JSON list of other apps, filters it, and fills the public image textures and the
 * package list that a screen can show. Initialize is a coroutine. It downloads the JSON from
 * GameDataBase's moreGameURL and stops if this app's bundle id is on the deny list. It then rolls
 * against RATE to decide whether to read the image URLs and packages. Last, it loads each image
 * from a disk cache, or downloads it and writes the cache. Instance finds or creates the
 * component, and isDownloadComplete is set only after every image step has run, so readers should
 * wait on that flag before using the textures.
 */
using System.Collections.Generic;
using Assets.Scripts.Util;
using UnityEngine;
using LitJson;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class MoreGameManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, filled lazily by Instance.
    /// </summary>
    private static MoreGameManager _instance;

    /// <summary>
    /// Each texture is filled by Initialize from the disk cache or a download. It keeps its earlier
    /// value when its URL is empty or the download fails.
    /// </summary>
    public Texture2D mainBGTexture;
    public Texture2D closeBGTexture;
    public Texture2D moreBGTexture;
    public Texture2D startBGTexture;
    public Texture2D itemBackBGTexture;
    public Texture2D gotItTexture;
    /// <summary>
    /// These URLs are read from the JSON only when the RATE roll passes and are never cleared. A
    /// later Initialize that fails the roll or the JSON download still loads images from the
    /// previous URLs or from the inspector values.
    /// </summary>
    public string mainBG_URL;
    public string gotIt_URL;
    public string itemBackBG_URL;
    public string moreBG_URL;
    public string startBG_URL;
    public string closeBG_URL;

    /// <summary>
    /// Entries that pass the bundle, package and country filters, in JSON order. Their icons are
    /// loaded at the end of Initialize.
    /// </summary>
    public List<MoreGamePackage> moreGamePackages = new List<MoreGamePackage>();

    /// <summary>
    /// Set true at the end of Initialize. The deny-list early exit leaves it unchanged.
    /// </summary>
    public bool isDownloadComplete;

    static MoreGameManager()
	{
	}
	
	/// <summary>
	/// Returns a component already in the scene if there is one. Otherwise it creates a GameObject
	/// named MoreGameManager with the component and keeps it across scene loads. Only a created
	/// object is marked DontDestroyOnLoad, not one found in the scene.
	/// </summary>
	public static MoreGameManager Instance
	{
		get
		{
            if (null == _instance)
			{
                _instance = FindObjectOfType<MoreGameManager>();

                if (!_instance)
                {
                    var obj = new GameObject();
                	obj.name = "MoreGameManager";
                    _instance = obj.AddComponent(typeof(MoreGameManager)) as MoreGameManager;

                    DontDestroyOnLoad(obj);
                }
			}

			return _instance;
		}
	}

    /// <summary>
    /// Must be run with StartCoroutine because it yields on each WWW request. Images load one after
    /// another, not in parallel.
    /// </summary>
    public IEnumerator Initialize()
    {
        // Clearing before replacing also empties the old list for any other holder of it. This run
        // then starts from an empty list.
        moreGamePackages.Clear();
        moreGamePackages = new List<MoreGamePackage>();

        WWW JsonContent = new WWW(GameDataBase.GetInstance().moreGameURL);
        yield return JsonContent;

        //Json파일 Download완료시
        if (string.IsNullOrEmpty(JsonContent.error) && JsonContent.text != null)
        {
            // The explicit casts below need each JSON value to hold that type: DENY_APPID a
            // string, RATE an int.
            JsonData tree = LitJson.JsonMapper.ToObject(JsonContent.text);

            //게임설정 : 현재 실행중인 앱의 번들값이 DENY_APPID에 있을 경우 로드하지 않음.
            string denyAppID = (string)tree["DENY_APPID"];
            // DENY_APPID is '|'-separated, so "x|y" gives two entries. An exact match with the
            // running bundle id ends the coroutine here, so no images load and isDownloadComplete
            // stays false.
            string[] deniedPackages = denyAppID.Split('|');
            for (int i = 0; i < deniedPackages.Length; i++)
            {
                if (deniedPackages[i] == Application.bundleIdentifier)
                {
                    JsonContent.Dispose();
                    JsonContent = null;
                    yield break;
                }
            }

            int rate = (int)tree["RATE"];
            // Random.Range with int arguments excludes the upper bound, so the roll is 1 to 99.
            // With RATE 30 the block runs on rolls 1 to 30, 30 of 99 outcomes, and a RATE of 99 or
            // more always passes.
            int randomPerformance = UnityEngine.Random.Range(1, 100);

            if (GameManager.Instance.isFirstShowMoreGame)
            {
                // On a first showing the roll becomes 0, so the block runs whenever RATE is 0 or
                // more.
                randomPerformance = 0;
            }

            if (randomPerformance <= rate)
            {
                mainBG_URL = (string)tree["BG_IMG_URL_COL"];
                gotIt_URL = (string)tree["GOTIT_IMG_URL"];
                itemBackBG_URL = (string)tree["ICONBACK_IMG_URL"];
                moreBG_URL = (string)tree["MORE_IMG_URL"];
                startBG_URL = (string)tree["START_IMG_URL"];
                closeBG_URL = (string)tree["X_IMG_URL"];

                //마이패키지계열이면 노출안함.
                for (int i = 0; i < tree["PACKAGE"].Count; i++)
                {
                    // An entry matching either hardcoded store id is skipped and never enters the
                    // list.
                    if ((string)tree["PACKAGE"][i]["AOS_PACKAGE"] == "com.velrovo.archerybigm" ||
                        (string)tree["PACKAGE"][i]["iOS_APPID"] == "YOUR_IOS_APP_ID")
                    {
                        continue;
                    }

                    //AOS_ALLOW_CONTRY_CODE 에 명시된 국가코드는 예외적으로 무조건 출력함.
                    bool isAllowedCountryCode = false;
                    // The allow list wins over the deny list. With allow "KR|JP" and deny "KR|US",
                    // a KR user keeps the entry and a US user loses it. Empty pieces, which Split
                    // returns for an empty field, are ignored.
                    bool isDeniedCountryCode = false;
                    string[] countryCodeA = ((string)tree["PACKAGE"][i]["AOS_ALLOW_CONTRY_CODE"]).Split('|');
                    string[] countryCodeD = ((string)tree["PACKAGE"][i]["AOS_DENY_CONTRY_CODE"]).Split('|');
                    for (int ii = 0; ii < countryCodeA.Length; ii++)
                    {
                        // The piece is cast to ObscuredString so that it compares against the
                        // user's countryCode of that type.
                        if (countryCodeA[ii] != string.Empty && (ObscuredString)countryCodeA[ii] == Common.mainUserInfo.countryCode)
                        {
                            isAllowedCountryCode = true;
                        }
                    }

                    //허용하지않음 딕션내에 지금 대상 국제코드가 있을 경우 숨김.
                    if (!isAllowedCountryCode)
                    {
                        for (int ii = 0; ii < countryCodeD.Length; ii++)
                        {
                            if (countryCodeD[ii] != string.Empty && (ObscuredString)countryCodeD[ii] == Common.mainUserInfo.countryCode)
                            {
                                isDeniedCountryCode = true;
                            }
                        }
                    }

                    //숨김코드 처리
                    if (isDeniedCountryCode)
                    {
                        continue;
                    }


                    // The icon texture stays null here and is filled in the final loop.
                    var item = new MoreGamePackage();

                    item.aosPackage = (string)tree["PACKAGE"][i]["AOS_PACKAGE"];
                    item.iosAppID = (string)tree["PACKAGE"][i]["iOS_APPID"];
                    item.imageURL = (string)tree["PACKAGE"][i]["IMG_URL"];

                    moreGamePackages.Add(item);

                }
            }
        }
        // Reached after both a parsed response and a failed download. On failure the package list
        // stays empty, while the URL fields keep their earlier values.
        JsonContent.Dispose();
        JsonContent = null;

        //서버 메인 배경화면 로드
        if (mainBG_URL != null && mainBG_URL != string.Empty)
        {
            // Takes everything after the last '/', so ".../img/bg_main" gives "bg_main". With no
            // '/', LastIndexOf returns -1 and the whole URL is used. The cache file is named
            // without an extension, while the download adds ".png".
            string fileName = mainBG_URL.Substring(mainBG_URL.LastIndexOf('/') + 1, ((mainBG_URL.Length - mainBG_URL.LastIndexOf('/')) - 1));
            string filePathname = Common.PatchFileFullPathFromDisk + "/" + fileName;
            byte[] fileValue;
            // A null fileValue after ReadFile counts as a cache miss and leads to the download
            // branch.
            FMUtil.ReadFile(filePathname, out fileValue);
            if (fileValue != null)
            {
                Debug.Log("Load to" + filePathname);
                // LoadImage resizes the texture to the decoded image, so the image's own size
                // replaces 720x1280.
                mainBGTexture = new Texture2D(720, 1280);
                mainBGTexture.LoadImage(fileValue);
            }
            else
            {
                string MAIN_URL = mainBG_URL + ".png";
                WWW itemBGIMG = new WWW(MAIN_URL);
                // The coroutine waits here for the download. Only a successful response is written
                // to the cache, so a failed one is tried again on the next Initialize.
                yield return itemBGIMG;

                if (string.IsNullOrEmpty(itemBGIMG.error) && itemBGIMG.texture != null)
                {
                    mainBGTexture = itemBGIMG.texture;
                    FMUtil.WriteFile(itemBGIMG.bytes, filePathname);
                }
                else
                {
                    //download Error
                }
                // Disposing frees the request. The texture taken from it remains assigned to the
                // field.
                itemBGIMG.Dispose();
                itemBGIMG = null;
            }
        }

        //OK버튼
        if (gotIt_URL != null && gotIt_URL != string.Empty)
        {
            // Uses the same cache-or-download steps as the main background, with a 168x44 starting
            // size.
            string fileName = gotIt_URL.Substring(gotIt_URL.LastIndexOf('/') + 1, ((gotIt_URL.Length - gotIt_URL.LastIndexOf('/')) - 1));
            string filePathname = Common.PatchFileFullPathFromDisk + "/" + fileName;
            byte[] fileValue;
            FMUtil.ReadFile(filePathname, out fileValue);
            if (fileValue != null)
            {
                Debug.Log("Load to" + filePathname);
                gotItTexture = new Texture2D(168, 44);
                gotItTexture.LoadImage(fileValue);
            }
            else
            {
                string OK_URL = gotIt_URL + ".png";
                WWW itemBGIMG = new WWW(OK_URL);
                yield return itemBGIMG;

                if (string.IsNullOrEmpty(itemBGIMG.error) && itemBGIMG.texture != null)
                {
                    gotItTexture = itemBGIMG.texture;
                    FMUtil.WriteFile(itemBGIMG.bytes, filePathname);
                }
                else
                {
                    //download Error
                }
                itemBGIMG.Dispose();
                itemBGIMG = null;
            }
        }


        //ItemBack
        if (itemBackBG_URL != null && itemBackBG_URL != string.Empty)
        {
            // Uses the same steps for the icon backing image, starting at 180x180.
            string fileName = itemBackBG_URL.Substring(itemBackBG_URL.LastIndexOf('/') + 1, ((itemBackBG_URL.Length - itemBackBG_URL.LastIndexOf('/')) - 1));
            string filePathname = Common.PatchFileFullPathFromDisk + "/" + fileName;
            byte[] fileValue;
            FMUtil.ReadFile(filePathname, out fileValue);
            if (fileValue != null)
            {
                Debug.Log("Load to" + filePathname);
                itemBackBGTexture = new Texture2D(180, 180);
                itemBackBGTexture.LoadImage(fileValue);
            }
            else
            {
                string itemBackURL = itemBackBG_URL + ".png";
                WWW itemBGIMG = new WWW(itemBackURL);
                yield return itemBGIMG;

                if (string.IsNullOrEmpty(itemBGIMG.error) && itemBGIMG.texture != null)
                {
                    itemBackBGTexture = itemBGIMG.texture;
                    FMUtil.WriteFile(itemBGIMG.bytes, filePathname);
                }
                else
                {
                    //download Error
                }
                itemBGIMG.Dispose();
                itemBGIMG = null;
            }
        }

        //More Image
        if (moreBG_URL != null && moreBG_URL != string.Empty)
        {
            // Uses the same steps for the more button image, starting at 172x133.
            string fileName = moreBG_URL.Substring(moreBG_URL.LastIndexOf('/') + 1, ((moreBG_URL.Length - moreBG_URL.LastIndexOf('/')) - 1));
            string filePathname = Common.PatchFileFullPathFromDisk + "/" + fileName;
            byte[] fileValue;
            FMUtil.ReadFile(filePathname, out fileValue);
            if (fileValue != null)
            {
                Debug.Log("Load to" + filePathname);
                moreBGTexture = new Texture2D(172, 133);
                moreBGTexture.LoadImage(fileValue);
            }
            else
            {
                //MORE버튼
                string btnMoreUrl = moreBG_URL + ".png";
                WWW itemBGIMG = new WWW(btnMoreUrl);
                yield return itemBGIMG;

                if (string.IsNullOrEmpty(itemBGIMG.error) && itemBGIMG.texture != null)
                {
                    moreBGTexture = itemBGIMG.texture;
                    FMUtil.WriteFile(itemBGIMG.bytes, filePathname);
                }
                else
                {
                    //download Error
                }
                itemBGIMG.Dispose();
                itemBGIMG = null;      
            }
        }

        //Start
        if (startBG_URL != null && startBG_URL != string.Empty)
        {
            // Uses the same steps for the start button image, starting at 412x133.
            string fileName = startBG_URL.Substring(startBG_URL.LastIndexOf('/') + 1, ((startBG_URL.Length - startBG_URL.LastIndexOf('/')) - 1));
            string filePathname = Common.PatchFileFullPathFromDisk + "/" + fileName;
            byte[] fileValue;
            FMUtil.ReadFile(filePathname, out fileValue);
            if (fileValue != null)
            {
                Debug.Log("Load to" + filePathname);
                startBGTexture = new Texture2D(412, 133);
                startBGTexture.LoadImage(fileValue);
            }
            else
            {
                string start_URL = startBG_URL + ".png";
                WWW itemBGIMG = new WWW(start_URL);
                yield return itemBGIMG;

                if (string.IsNullOrEmpty(itemBGIMG.error) && itemBGIMG.texture != null)
                {
                    startBGTexture = itemBGIMG.texture;
                    FMUtil.WriteFile(itemBGIMG.bytes, filePathname);
                }
                else
                {
                    //download Error
                }
                itemBGIMG.Dispose();
                itemBGIMG = null;
            }
        }

        //close version
        if (closeBG_URL != null && closeBG_URL != string.Empty)
        {
            // Uses the same steps for the close button image, starting at 75x75, the last of the
            // six UI images.
            string fileName = closeBG_URL.Substring(closeBG_URL.LastIndexOf('/') + 1, ((closeBG_URL.Length - closeBG_URL.LastIndexOf('/')) - 1));
            string filePathname = Common.PatchFileFullPathFromDisk + "/" + fileName;
            byte[] fileValue;
            FMUtil.ReadFile(filePathname, out fileValue);
            if (fileValue != null)
            {
                Debug.Log("Load to" + filePathname);
                closeBGTexture = new Texture2D(75, 75);
                closeBGTexture.LoadImage(fileValue);
            }
            else
            {
                string closeBG = closeBG_URL + ".png";
                WWW itemBGIMG = new WWW(closeBG);
                yield return itemBGIMG;

                if (string.IsNullOrEmpty(itemBGIMG.error) && itemBGIMG.texture != null)
                {
                    closeBGTexture = itemBGIMG.texture;
                    FMUtil.WriteFile(itemBGIMG.bytes, filePathname);
                }
                else
                {
                    //download Error
                }
                itemBGIMG.Dispose();
                itemBGIMG = null;
            }
        }
      

        // Package icons load after the UI images, in list order, with the same cache-or-download
        // steps. An icon whose download fails leaves that entry's itemBGTexture null.
        for (int i = 0; i < moreGamePackages.Count; i++)
        {
            string fileName = moreGamePackages[i].imageURL.Substring(moreGamePackages[i].imageURL.LastIndexOf('/') + 1,
                ((moreGamePackages[i].imageURL.Length - moreGamePackages[i].imageURL.LastIndexOf('/')) - 1));
            string filePathname = Common.PatchFileFullPathFromDisk + "/" + fileName;
            byte[] fileValue;
            FMUtil.ReadFile(filePathname, out fileValue);
            if (fileValue != null)
            {
                Debug.Log("Load to" + filePathname);
                moreGamePackages[i].itemBGTexture = new Texture2D(128, 128);
                moreGamePackages[i].itemBGTexture.LoadImage(fileValue);
            }
            else
            {
                string URL = moreGamePackages[i].imageURL + ".png";
                WWW itemBGIMG = new WWW(URL);
                yield return itemBGIMG;

                if (string.IsNullOrEmpty(itemBGIMG.error) && itemBGIMG.texture != null)
                {
                    moreGamePackages[i].itemBGTexture = itemBGIMG.texture;
                    FMUtil.WriteFile(itemBGIMG.bytes, filePathname);
                    Debug.Log("Load to" + URL);
                }
                else
                {
                    //download Error
                }
                itemBGIMG.Dispose();
                itemBGIMG = null;
            }
        }

        // Set after every step has run, whether or not each image loaded. The final yield waits
        // one more frame before the coroutine ends.
        isDownloadComplete = true;
        yield return null;
    }
}
