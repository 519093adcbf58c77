/*
 * Holds the player's arm, rifle and loaded-bullet models and fires the loaded bullet. The Change
 * methods swap a model for a cached Resources prefab only when the index changes. ChangeBullet
 * places the bullet at the owner's start position and shows it. OnShoot clones the visible bullet
 * at the owner's shoot point, hides the loaded one and lowers the bullet count. It then hands
 * velocity, speed multiplier, wind, the last-shot flag and any replay target to BulletController.
 * ChangeBullet must run again before the next shot. The owner is resolved through
 * Common.InGameManager on each call.
 */
using UnityEngine;

/// <summary>
///     플레이어의 총: 팔/총/장전된 총알 모델, 남은 총알, 발사.
/// </summary>
public class GunBaseController : MonoBehaviour
{
    public GameObject armResourceObject;     // 팔 모델 (자식에 "Reload" 애니메이션)
    public GameObject gunResourceObject;     // 총 모델 (자식에 "Reload" 애니메이션)
    public GameObject bulletResourceObject;  // 장전된 총알 (BulletController)

    /// <summary>
    /// Kept at zero or above by OnShoot.
    /// </summary>
    public int remainBulletCount = 0;
    public float bulletSpeed = 30f;          // 총알 속도 (m/s): 발사 방향 × 속도

    /// <summary>
    /// Starting at -1 means the first call with any non-negative index loads a model.
    /// </summary>
    private int armIndex = -1;
    private int rifleIndex = -1;
    private int bulletIndex = -1;

    protected void Start()
    {
    }

    protected void Update()
    {
    }

    /// <summary>
    /// Only sets the count; it loads no models.
    /// </summary>
    public void Initialize(int bulletCount)
    {
        remainBulletCount = bulletCount;
    }

    public void ChangeArm(int index)
    {
        // A repeated index keeps the current model.
        if (index != armIndex)
            armResourceObject = ChangeModel(armResourceObject, ResourcePath.ArmPath + "/" + GameDataBase.GetInstance().GetArmData(index).prefName);
        armIndex = index;
    }

    public void ChangeRifle(int index)
    {
        if (index != rifleIndex)
            gunResourceObject = ChangeModel(gunResourceObject, ResourcePath.RiflePath + "/" + GameDataBase.GetInstance().GetRifleData(index).prefName);
        rifleIndex = index;
    }

    /// <summary>
    ///     총알을 장전한다. 종류가 바뀌었거나 isReload 이면 모델을 새로 만든다.
    /// </summary>
    public void ChangeBullet(int index, bool isReload)
    {
        // isReload forces a fresh copy even when the bullet type is unchanged.
        if (index != bulletIndex || isReload)
            bulletResourceObject = ChangeModel(bulletResourceObject, ResourcePath.BulletPath + "/" + GameDataBase.GetInstance().GetBulletData(index).prefName);
        bulletIndex = index;

        // Stays null only if the prefab is missing and no model existed before.
        if (bulletResourceObject != null)
        {
            bulletResourceObject.transform.localPosition = GetOwner().bulletStartPosition;
            bulletResourceObject.SetActive(true);
        }
    }

    /// <summary>
    ///     장전된 총알을 발사한다. hitPosition 이 zero 가 아니면 상대/AI 의 샷을 그 지점으로 재현한다.
    /// </summary>
    public void OnShoot(Vector3 hitPosition)
    {
        // Fires nothing unless a bullet is loaded and visible. Because the loaded bullet is hidden
        // below, a second call without ChangeBullet does nothing.
        if (bulletResourceObject == null || !bulletResourceObject.activeSelf)
            return;

        PlayerManager owner = GetOwner();
        Transform shootPosition = owner.shootPosition;

        GameObject bullet = Instantiate(bulletResourceObject, shootPosition.position, shootPosition.rotation) as GameObject;
        bulletResourceObject.SetActive(false);

        // Max keeps the count at zero.
        remainBulletCount = Mathf.Max(0, remainBulletCount - 1);

        // Wind is scaled by one minus the user's decrease, so a decrease of 0.25 leaves 75% of the
        // wind.
        Vector3 windDir = Common.InGameManager.windVector * (1f - owner.userInfo.GetDecreaseWindPower());

        BulletController bulletController = bullet.GetComponent<BulletController>();
        // Uses the main player's follow camera when the owner has none.
        bulletController.bulletFollowCamera = owner.bulletFollowCamera != null ? owner.bulletFollowCamera : Common.InGameManager.mainPlayer.bulletFollowCamera;
        // Velocity is forward times bulletSpeed (30 by default). A speed bonus of 0.2 gives a
        // multiplier of 1.2, and the last-shot flag is true once the count reaches zero.
        bulletController.ShotBullet(shootPosition.forward * bulletSpeed, 1f + owner.userInfo.GetAddBulletSpeed(), windDir, remainBulletCount == 0, hitPosition);

        // 내 샷: 총 내구도와 특수 총알 소모
        if (owner == Common.InGameManager.mainPlayer && hitPosition == Vector3.zero)
        {
            owner.userInfo.UpdateEquipItem();
            // Raises the manager's flag only when ChangeDefaultBullet reports a switch.
            if (owner.userInfo.ChangeDefaultBullet())
                Common.InGameManager.isChangeDefaltBullet = true;
        }
    }

    private PlayerManager GetOwner()
    {
        InGameManager inGameManager = Common.InGameManager;
        // Checks the rival first. Any other controller, including one that belongs to neither
        // player, counts as the main player's.
        if (inGameManager.rivalPlayer != null && inGameManager.rivalPlayer.equipGunController == this)
            return inGameManager.rivalPlayer;
        return inGameManager.mainPlayer;
    }

    /// <summary>
    ///     Resources 의 모델로 바꾼다 (같은 부모, 같은 위치). 없으면 그대로.
    /// </summary>
    private GameObject ChangeModel(GameObject model, string path)
    {
        GameObject prefab = Common.ResourceLoad(path, FileType.prefab, true) as GameObject;
        if (prefab == null)
            return model;

        // Parents the new model where the old one was, or under this object when there was none,
        // and copies its local pose.
        GameObject newModel = Instantiate(prefab, model != null ? model.transform.parent : transform) as GameObject;
        if (model != null)
        {
            newModel.transform.localPosition = model.transform.localPosition;
            newModel.transform.localRotation = model.transform.localRotation;
            // Destroy takes effect at the end of the frame, so hiding the old model removes it
            // from view at once.
            model.SetActive(false);
            Destroy(model);
        }
        return newModel;
    }
}
