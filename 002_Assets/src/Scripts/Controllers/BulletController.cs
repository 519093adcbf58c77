/*
 * Moves a fired bullet each physics step, detects what it hits, scores the hit and hands the
 * result to the in-game manager. ShotBullet arms the flight state, places and aims the follow
 * camera, and switches the game to the FlyBullet state; FixedUpdate then advances the bullet until
 * it lands. Passing a zero lastHitPosition to ShotBullet leaves the (6,0,0) sentinel in place and
 * selects free flight with wind and raycast hit tests. Any other point selects
 * ForceFlyBulletFixedUpdate, which steers straight to that point shifted by (6,0,0). Both paths
 * share addScore, isReachedToTarget and the camera flags, raise Time.timeScale in flight and reset
 * it to 1 on landing.
 */
using UnityEngine;
using System.Collections;

public class BulletController : MonoBehaviour
{
    public bool isFlyBullet = false;
    public GameObject flyEffectObject;
    public bool lastBullet = false;

    public float bulletFlyTime = 2.0f;

    public Vector3 startPoition;
    public float windSubRate = 0;
    public bool isReachedToTarget = false;
    public Vector3 flyForwardDir = Vector3.zero;

    Vector3 accWindDirPower = Vector3.zero;
    public Vector3 windDir;

    public GameObject bulletHitObject;
    public GameObject bulletObject;

    /// <summary>
    /// The sentinel -1 means no scoring collider has been hit yet. The first hit on a collider
    /// whose name parses to zero or more lifts it to 0 before adding, so a miss reaches
    /// ReachedBullet as -1.
    /// </summary>
    int addScore = -1;
    public GameObject beforeHitObject;
    public Vector3 hittedPosition;

    /// <summary>
    /// (6,0,0) is the sentinel that FixedUpdate compares against to choose free flight over the
    /// forced path.
    /// </summary>
    public Vector3 lastHitPosition = new Vector3(6, 0, 0);

    public Vector3 beforePosition;

    public float currentFlyTime = 0.0f;

    /// <summary>
    /// Guards the flight sound so it plays once per shot.
    /// </summary>
    bool isFlyPlaySound = false;

    float bulletPower = 0;

    public FollowCamera bulletFollowCamera;

    float currentDirTime = 0.0f;

    /// <summary>
    /// Makes sure the landing tween on bulletHitObject is enabled only once.
    /// </summary>
    bool isArrowHitTweenRotation = false;
    
    /// <summary>
    /// Set during a scoring hit when the target will vanish or be rebuilt, so the bullet is not
    /// parented to it and is later switched off.
    /// </summary>
    public bool isHitBulletHide = false;

    void Awake()
    {
    }

    /// <summary>
    /// 불렛슛
    /// </summary>
    /// <param name="flyForwardDir">총구 방향</param>
    /// <param name="bulletPower">게이지 파워 (1 fixed)</param>
    /// <param name="windDir">바람방향</param>
    public void ShotBullet(Vector3 flyForwardDir, float bulletPower, Vector3 windDir, bool lastBullet, Vector3 lastHitPosition)
    {
        // These flags and the wind accumulator are reset for the new flight; addScore,
        // isReachedToTarget and currentFlyTime are left untouched here.
        isHitBulletHide = false;

        isArrowHitTweenRotation = false;

        isFlyBullet = true;
        this.flyForwardDir = flyForwardDir;
        this.windDir = windDir;
        this.accWindDirPower = Vector3.zero;
        this.lastBullet = lastBullet;
        this.bulletPower = bulletPower;
        // Adding (6,0,0) maps a zero argument onto the sentinel. Passing Vector3.zero stores
        // (6,0,0) and FixedUpdate takes the free-flight path, while passing (0,0,50) stores
        // (6,0,50) and the forced path heads there.
        this.lastHitPosition = lastHitPosition + new Vector3(6, 0, 0);
        this.isFlyPlaySound = false;

        // The last bullet gets its own camera start offset from FollowCamera.
        if (lastBullet)
        {
            bulletFollowCamera.transform.position = this.transform.position + bulletFollowCamera.lastBulletStartPositon;
        }
        else
        {
            bulletFollowCamera.transform.position = this.transform.position + bulletFollowCamera.startBulletPostion;
        }

        bulletFollowCamera.ResetCamera();

        // The start and previous positions both begin at the muzzle; the distance from
        // startPoition drives the slow opening phase and the camera mode.
        this.beforePosition = this.startPoition = this.transform.position;

        bulletFollowCamera.target = this.transform;
        bulletFollowCamera.transform.LookAt(this.transform);

        // Flight begins through the in-game state machine; FixedUpdate does the moving.
        StartCoroutine(Common.InGameManager.SetGameState(InGameFlowState.FlyBullet));
    }

    /// <summary>
    /// Forced path: after the first 2 units the bullet moves straight toward lastHitPosition, with
    /// no wind, and lands when its z reaches that point. It then raycasts 1 unit ahead to find what
    /// is there.
    /// </summary>
    void ForceFlyBulletFixedUpdate()
    {
        if (!isFlyBullet)
        {
            bulletObject.GetComponent<TweenRotation>().enabled = false;

            flyEffectObject.SetActive(false);
            return;
        }
        else
        {
            bulletObject.GetComponent<TweenRotation>().enabled = true;

            flyEffectObject.SetActive(true);
        }

        float moveDistance = -1;

        float dis = Vector3.Distance(this.transform.position, this.startPoition);

        if (!isReachedToTarget)
        {
            // Within 2 units of the start the bullet creeps along its muzzle direction; the last
            // bullet of a stage with limitTime 0 uses a fixed 0.05 rate instead of
            // Common.flyAdjustValue.
            if (dis < 2)
            {
                //릴리즈 초기는 느리게 날라간다.
                if (lastBullet && Common.nowStageData.limitTime == 0)
                {
                    this.transform.position += flyForwardDir * Time.deltaTime * 0.05f;
                }
                else
                {
                    this.transform.position += flyForwardDir * Time.deltaTime * Common.flyAdjustValue;
                }
            }
            else
            {
                if (!isFlyPlaySound)
                {
                    isFlyPlaySound = true;

                    SoundManager.Instance.PlaySFX("std_ingame_flybullet");
                }

                // Game speed rises with gauge power: bulletPower 1 gives a timeScale of 2.25, and
                // 0 leaves it at 1.
                Time.timeScale = 1 + bulletPower * 1.25f;
                // MoveTowards never overshoots, so the bullet stops exactly on lastHitPosition.
                this.transform.position = Vector3.MoveTowards(this.transform.position, lastHitPosition, Time.deltaTime * 20f * Common.flyAdjustValue);
            }
        }
        else
        {           
            return;
        }

        bulletFollowCamera.gameObject.SetActive(true);

        // Beyond 3 units from the start the camera switches from a static move to a slow follow.
        if (dis > 3)
        {
            bulletFollowCamera.isStaticMove = false;
            bulletFollowCamera.isSlowFollow = true;
        }
        else
        {
            bulletFollowCamera.isStaticMove = true;
        }

        // Arrival is judged on z alone, with a 0.01 tolerance. The ray starts 0.01 behind the
        // bullet and reaches 1 unit ahead, so a collider the bullet is touching is still found.
        if (this.transform.position.z >= lastHitPosition.z - 0.01f)
        {
            RaycastHit hit;
            if (Physics.Raycast(this.transform.position - new Vector3(0, 0, 0.01f), this.transform.forward, out hit, 1.0f))
            {
                beforeHitObject = hit.collider.gameObject;

                // On this path the recorded hit position is the target point, not the ray's hit
                // point.
                this.hittedPosition = lastHitPosition;
                flyEffectObject.SetActive(false);

                if (hit.collider.gameObject.tag.Contains("ScoreHitPoint"))
                {
                    Common.InGameManager.mainPlayer.bulletFollowCamera.ShakeCamera(0.1f);

                    TargetBoardContatiner targetParent = ClientUtil.FindParentsByType<TargetBoardContatiner>(hit.collider.gameObject.transform);

                    this.gameObject.transform.parent = hit.collider.gameObject.transform.parent;

                    // Collider names are parsed as the score of the zone hit; for example, a name
                    // of "10" takes addScore from -1 to 0 and then to 10.
                    if (addScore == -1)
                    {
                        if (int.Parse(hit.collider.gameObject.name) >= 0)
                        {
                            addScore = 0;
                        }
                    }

                    addScore += int.Parse(hit.collider.gameObject.name);

                    GameObject bullethole = Instantiate(Common.ResourceLoad("Prefabs/BulletHole/default_bullethole", FileType.prefab, true), hit.point, Quaternion.identity, hit.collider.gameObject.transform.parent) as GameObject;

                    if (null == targetParent || targetParent.targetHitEffect == null)
                    {
                        Instantiate(Common.ResourceLoad("Prefabs/Effect/BulletHit_Brick", FileType.prefab, true), hit.point - new Vector3(0, 0, 0.3f), Quaternion.Euler(new Vector3(0, 180, 0)));
                    }
                    else
                    {
                        Instantiate(targetParent.targetHitEffect, hit.point - new Vector3(0, 0, 0.3f), Quaternion.Euler(new Vector3(0, 180, 0)));
                    }

                    if (null == targetParent || targetParent.targetHitSoundName == null || targetParent.targetHitSoundName.Length == 0)
                    {
                        SoundManager.Instance.PlaySFX("std_target_default");
                    }
                    else
                    {
                        SoundManager.Instance.PlaySFX(targetParent.targetHitSoundName);
                    }

                    // Only positive scores wear down a target's remaining destroy score.
                    if (null != targetParent && targetParent.targetDestoryScore > 0)
                    {
                        if (addScore > 0)
                        {
                            targetParent.targetDestoryScore -= addScore;
                        }
                    }

                    hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().DamagedTarget(addScore);

                    bullethole.transform.localScale *= hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().bulletHoleScale;

                    //화살 위치를 타겟 위치에 정지
                    this.transform.position = bullethole.transform.position;

                    if (null != targetParent)
                    {
                        bulletFollowCamera.isZoomView = true;
                        bulletFollowCamera.zoomTarget = this.transform;
                    }
                }
                else
                {
                    this.bulletObject.SetActive(false);

                    Destroy(this.gameObject, 1.8f);

                    this.beforeHitObject = null;

                    bulletFollowCamera.isZoomView = false;
                    bulletFollowCamera.isSlowFollow = false;
                }
            }

            // Landing happens whether or not the ray hit anything; the time scale and rigidbody
            // are reset so the bullet stays put.
            isReachedToTarget = true;
            isFlyBullet = false;

            Time.timeScale = 1;

            this.GetComponent<Rigidbody>().isKinematic = true;
            this.GetComponent<Rigidbody>().velocity = Vector3.zero;

            Common.InGameManager.ReachedBullet(addScore, this.gameObject, 0);

            // A negative score, such as a landing with no scoring collider, removes the bullet
            // after the manager has been told.
            if (addScore < 0)
            {
                Destroy(this.gameObject);
            }

            if (!isArrowHitTweenRotation)
            {
                isArrowHitTweenRotation = true;

                bulletHitObject.GetComponent<TweenRotation>().enabled = true;
            }
        }

        currentFlyTime += Time.deltaTime;
    }

    /// <summary>
    /// Free-flight path, taken while lastHitPosition is still the (6,0,0) sentinel. The bullet
    /// advances along its muzzle direction with accumulated wind, turns to face its motion, and
    /// raycasts over the distance it just moved to find hits.
    /// </summary>
    void FixedUpdate()
    {
        if (!isFlyBullet)
        {
            bulletObject.GetComponent<TweenRotation>().enabled = false;

            flyEffectObject.SetActive(false);

            return;
        }
        else
        {
            bulletObject.GetComponent<TweenRotation>().enabled = true;
            flyEffectObject.SetActive(true);
        }

        // Without a follow camera the bullet does not move at all.
        if (bulletFollowCamera == null)
        {
            return;
        }

        if (lastHitPosition != new Vector3(6, 0, 0))
        {
            ForceFlyBulletFixedUpdate();
            return;
        }

        float moveDistance = -1;

        float dis = Vector3.Distance(this.transform.position, this.startPoition);

        if (!isReachedToTarget)
        {
            //시작지점에서 2만큼 먼 거리까지는 슬로우
            if (dis < 2)
            {
                //릴리즈 초기는 느리게 날라간다.
                if (lastBullet && Common.nowStageData.limitTime == 0)
                {
                    // During the opening 2 units, the last bullet of an untimed stage gets its own
                    // sound, 0.7 slow motion and a 0.05 creep rate.
                    if (!isFlyPlaySound)
                    {
                        isFlyPlaySound = true;

                        SoundManager.Instance.PlaySFX("std_ingame_Lastflybullet");
                    }

                    Time.timeScale = 0.7f;

                    this.transform.position += flyForwardDir * Time.deltaTime * 0.05f;
                }
                else
                {
                    Time.timeScale = 1;

                    this.transform.position += flyForwardDir * Time.deltaTime * Common.flyAdjustValue;
                }
            }
            else
            {
                if (!isFlyPlaySound)
                {
                    isFlyPlaySound = true;

                    SoundManager.Instance.PlaySFX("std_ingame_flybullet");
                }

                Time.timeScale = 1 + bulletPower * 1.25f;

                beforePosition = this.transform.position;

                this.transform.position += flyForwardDir * Time.deltaTime * Common.flyAdjustValue;

                // Wind accumulates: each step adds windDir times the step time and
                // Common.windPowerAdjustValue to accWindDirPower, and the whole accumulated offset
                // is applied, so the drift grows quadratically over the flight.
                accWindDirPower += windDir * Time.deltaTime * Common.windPowerAdjustValue;

                this.transform.position += accWindDirPower;

                // Facing the direction actually travelled keeps transform.forward, which the
                // raycast below uses, aligned with the curved path.
                this.transform.rotation = Quaternion.LookRotation((this.transform.position - beforePosition).normalized);

                // This step's travel length is the raycast range, so hits are found only within
                // the segment just covered.
                moveDistance = Vector3.Distance(beforePosition, this.transform.position);
            }
        }
        else
        {           
            return;
        }

        bulletFollowCamera.gameObject.SetActive(true);

        if (dis > 3)
        {
            bulletFollowCamera.isStaticMove = false;
            bulletFollowCamera.isSlowFollow = true;
        }
        else
        {
            bulletFollowCamera.isStaticMove = true;
        }

        Debug.DrawRay(this.transform.position, this.transform.forward, Color.green, 0f, true);

        RaycastHit hit;
        
        // savePosition offsets the ray origin so the scan can go on past a weak target within the
        // same step. Target and beforeHitObject stop the loop from processing the same target or
        // collider twice.
        Vector3 savePosition = Vector3.zero;
        TargetBoardContatiner Target = null;
        int weakAddScore = 0;
        beforeHitObject = null;

        while (Physics.Raycast(this.transform.position + savePosition, this.transform.forward, out hit, moveDistance) && !isReachedToTarget)
        {
            // Once the origin offset exceeds this step's travel, scanning stops until the next
            // step.
            if (Vector3.Distance(this.transform.position, this.transform.position + savePosition) <= moveDistance)
            {
                if (this.beforeHitObject == hit.collider.gameObject)
                {
                    break;
                }
                this.beforeHitObject = hit.collider.gameObject;
            }
            else
            {
                break;
            }

            flyEffectObject.SetActive(false);

            bool isWeakTarget = false;
            bool isReBuildTarget = false;
            bool isReBuildTargetGroup = false;
            float damagedDestroyTime = 0;
            int targetDestoryScore = 0;

            // With a rival player present, the actual hit point replaces the stored target
            // position.
            if (NetworkManager.Instance.rivalPlayer != null)
            {
                this.lastHitPosition = hit.point;
            }

            if (hit.collider.gameObject.tag.Contains("ScoreHitPoint"))
            {
                // Vibration follows the player's stored preference.
                if (Prefs.GetBoolean(PrefsKeys.Vibrate))
                {
                    Vibration.Vibrate(50);
                }

                Common.InGameManager.mainPlayer.bulletFollowCamera.ShakeCamera(0.1f);

                TargetBoardContatiner targetParent = ClientUtil.FindParentsByType<TargetBoardContatiner>(hit.collider.gameObject.transform);

                // A second ray hitting another collider of the same weak target ends the scan
                // instead of scoring it again.
                if (null != targetParent && targetParent.isWeakTarget && Target == targetParent)
                {
                    break;
                }

                Target = targetParent;

                if (null != targetParent)
                {
                    isWeakTarget = targetParent.isWeakTarget;
                    isReBuildTarget = targetParent.isReBuildTarget;
                    isReBuildTargetGroup = targetParent.isReBuildTargetGroup;
                    damagedDestroyTime = targetParent.damagedDestroyTime;
                    targetDestoryScore = targetParent.targetDestoryScore;
                }

                if (addScore == -1)
                {
                    if (int.Parse(hit.collider.gameObject.name) >= 0)
                    {
                        addScore = 0;
                    }
                }

                int hitScore = int.Parse(hit.collider.gameObject.name);

                // Hits on the BonusGold or BonusCash layers do not add to addScore; their value
                // goes to weakAddScore, which is passed separately to ReachedBullet.
                if (LayerMask.NameToLayer("BonusGold") != hit.collider.gameObject.layer && LayerMask.NameToLayer("BonusCash") != hit.collider.gameObject.layer)
                {
                    addScore += hitScore;
                }
                else
                {
                    weakAddScore = hitScore;
                }

                // targetDestoryScore here is the value read before this hit subtracts from it, so
                // a target already at zero with a destroy time set hides the bullet. Rebuild
                // targets and a negative bonus value hide it too.
                if (weakAddScore < 0 || ((damagedDestroyTime > -1 && targetDestoryScore <= 0) || (isReBuildTarget || isReBuildTargetGroup)))//일시적으로 사라짐
                {
                    isHitBulletHide = true;
                }
                else
                {
                    isHitBulletHide = false;
                }

                // Parenting to the target's parent makes the bullet move with it; this is skipped
                // for weak targets and for targets the bullet will disappear with.
                if (!isWeakTarget && !isHitBulletHide)//사라지는 표적에 박히는건 방지
                {
                    this.gameObject.transform.parent = hit.collider.gameObject.transform.parent;
                }
                
                GameObject bullethole = null;
                // Rebuild targets get no bullet hole, so the bullet is not snapped to one below.
                if(!isReBuildTarget && !isReBuildTargetGroup)
                {
                    bullethole = Instantiate(Common.ResourceLoad("Prefabs/BulletHole/default_bullethole", FileType.prefab, true), hit.point, Quaternion.identity, hit.collider.gameObject.transform.parent) as GameObject;
                }
                this.hittedPosition = hit.point;

                if (null == targetParent || targetParent.targetHitEffect == null)
                {
                    Instantiate(Common.ResourceLoad("Prefabs/Effect/BulletHit_Brick", FileType.prefab, true), hit.point - new Vector3(0, 0, 0.3f), Quaternion.Euler(new Vector3(0, 180, 0)));
                }
                else
                {
                    Instantiate(targetParent.targetHitEffect, hit.point - new Vector3(0, 0, 0.3f), Quaternion.Euler(new Vector3(0, 180, 0)));
                }

                if (null == targetParent || targetParent.targetHitSoundName == null || targetParent.targetHitSoundName.Length == 0)
                {
                    SoundManager.Instance.PlaySFX("std_target_default");
                }
                else
                {
                    SoundManager.Instance.PlaySFX(targetParent.targetHitSoundName);
                }

                if (null != targetParent && targetParent.targetDestoryScore > 0)
                {
                    if (addScore > 0)
                    {
                        targetParent.targetDestoryScore -= addScore;
                    }
                }

                // DamagedTarget receives the running total addScore, not only this collider's
                // value.
                hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().DamagedTarget(addScore);

                if (bullethole != null)
                {
                    bullethole.transform.localScale *= hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().bulletHoleScale;
                }

                //화살 위치를 타겟 위치에 정지
                if (bullethole != null)
                {
                    this.transform.position = bullethole.transform.position;
                }

                TargetBoardGroupContatiner targetBoardGroup = null;

                // Only rebuild-group targets look up their group container, which is asked to
                // check the group afterwards.
                if (isReBuildTargetGroup)
                {
                    targetBoardGroup = ClientUtil.FindParentsByType<TargetBoardGroupContatiner>(targetParent.gameObject.transform);
                }

                if (null != targetParent)
                {
                    // For a weak target the next ray starts from the hit object's position, so the
                    // shot passes through and keeps scanning without landing.
                    if (isWeakTarget)
                    {
                        savePosition = hit.transform.position - this.transform.position;
                        continue;
                    }

                    bulletFollowCamera.isZoomView = true;
                    bulletFollowCamera.zoomTarget = this.transform;

                    // A hidden bullet is switched off after the target's damagedDestroyTime, or at
                    // once when that time is -1 or lower.
                    if (isHitBulletHide)
                    {
                        if (damagedDestroyTime > -1)
                        {
                            StartCoroutine(BulletDelayOff(damagedDestroyTime));
                        }
                        else
                        {
                            this.gameObject.SetActive(false);
                        }
                    }

                    if (targetBoardGroup != null)
                    {
                        if (isReBuildTargetGroup)
                        {
                            targetBoardGroup.CheckReBuildTargetGroup();
                        }
                    }
                }
            }
            else
            {
                // Any non-scoring collider ends the shot: the bullet mesh is hidden, the object is
                // destroyed after 1.8 seconds, and the camera stops zooming.
                bulletFollowCamera.isZoomView = false;
                bulletFollowCamera.isSlowFollow = false;

                beforeHitObject = null;

                this.bulletObject.SetActive(false);

                Destroy(this.gameObject, 1.8f);
            }

            if (isWeakTarget)
            {
                break;
            }

            // Any hit that is not passed through lands the bullet: flight stops, the time scale
            // returns to 1, the rigidbody is frozen and the manager receives both scores.
            isReachedToTarget = true;
            isFlyBullet = false;

            Time.timeScale = 1;

            this.GetComponent<Rigidbody>().isKinematic = true;
            this.GetComponent<Rigidbody>().velocity = Vector3.zero;

            Common.InGameManager.ReachedBullet(addScore, this.gameObject, weakAddScore);

            if (!isArrowHitTweenRotation)
            {
                isArrowHitTweenRotation = true;

                bulletHitObject.GetComponent<TweenRotation>().enabled = true;
            }

            // Only one landing is processed per step.
            break;
        }

        currentDirTime += Time.deltaTime;
    }

    /// <summary>
    /// Switches the bullet off after the delay, so it disappears in step with its target's
    /// damagedDestroyTime.
    /// </summary>
    IEnumerator BulletDelayOff(float delayTime = 0.0f)
    {
        yield return new WaitForSeconds(delayTime);
        this.gameObject.SetActive(false);
    }

    void OnDestroy()
    { }
}
