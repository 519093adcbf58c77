/*
 * Drives the local shooter's aim-and-fire cycle in a Unity scene. Each frame, Update reads a press
 * that starts in the lower half of the screen. While the press is held, it moves the gun from the
 * wait pose to the equip pose as the reload animation plays, narrows the camera to a scope view,
 * and turns the player in proportion to the drag. On release it fires, or cancels back to the wait
 * pose. Update, AIPlay, the coroutines and SetWaitPosition all read and write shared state:
 * playerState, stateChangeTime, remainZoomTime, touchStartPoz and isTouchDragStart. When the
 * offline multi-AI conditions hold, Update hands every frame to AIPlay, which runs the same equip
 * and release steps with synthetic touch positions and timers. The Force methods let a caller
 * replay an equip, an aim, a shot or a cancel, and each first stops the rotation-smoothing
 * coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Bounds compared against the ClampAngle result for the quaternion's y (yaw) and x (pitch)
    /// components, not Euler degrees. In Rotation, a step whose clamp result lands on either bound
    /// is undone whole.
    /// </summary>
    private const float horiRotMaxValue = 0.16f;
    private const float vertRotMaxValue = 0.2f;

    // 自分のプロフィール情報
    public UserInfo userInfo;

    // ガン
    public GunBaseController equipGunController;

    // 自分
    public bool isContiShoot = false;
    /// <summary>
    /// Phase of the shot cycle that Update, AIPlay, ZoomScope and the Force methods branch on. It
    /// normally goes Wait, then Equip, then FireReady, and SetWaitPosition or a cancel returns it
    /// to Wait.
    /// </summary>
    public PlayerActionState playerState;
    /// <summary>
    /// Seconds spent in the current equip. The equip blend factor is stateChangeTime divided by
    /// reloadTime, and the value is reset to 0 only when an equip starts from Wait.
    /// </summary>
    public float stateChangeTime;
    /// <summary>
    /// Rotation the player last steered to. Rotation stores it, and while FireReady, Update eases
    /// transform.rotation back toward it so knock-off from shots recovers.
    /// </summary>
    public Quaternion playerControlRotateValue = Quaternion.identity;
    /// <summary>
    /// Together with recoveryBounce this sets the recovery Lerp factor to deltaTime *
    /// recoveryBounce / bounceRemainTime. With the defaults that is deltaTime * 10, about 0.17 of
    /// the remaining gap per frame at 60 fps.
    /// </summary>
    public float bounceRemainTime = 0.2f;
    public float recoveryBounce = 2f;

    public bool isZoomScope = false;
    /// <summary>
    /// Only when true does Update process input or run the AI; otherwise it just keeps the camera
    /// toggle current.
    /// </summary>
    public bool isPlayerControl = false;
    /// <summary>
    /// Base gain from drag distance to rotation. The sub term, which grows as remainZoomTime runs
    /// low, is added to it.
    /// </summary>
    public float controlPower = 10f;
    public float subContorlPowerForZoom = 0.5f;
    /// <summary>
    /// Seconds left to hold aim. It drains while FireReady except in the Stage1 tutorial, and at 0
    /// the drag is forced to release. ResetPlayer and SetWaitPosition refill it to zoomTime.
    /// </summary>
    public float remainZoomTime = 0f;
    public float zoomTime = 16f;
    public float refrashZoomTime = 0f;

    /// <summary>
    /// Current combo. ComboCalc keeps it growing only while each hit comes within
    /// Common.contiComboLimitTime of lastComboHitTime.
    /// </summary>
    public int comboCount;
    public float lastComboHitTime;

    /// <summary>
    /// Screen point where the drag began; the rotation per frame is taken from the offset between
    /// it and the current point. AIPlay treats Vector2.zero as "no synthetic drag yet".
    /// </summary>
    private Vector2 touchStartPoz = Vector2.zero;
    /// <summary>
    /// Set only by a press in the lower half of the screen, or by AIPlay. The hold and release
    /// branches run only while it is true.
    /// </summary>
    public bool isTouchDragStart = false;

    public Transform startPlayerCameraPosition;
    public Transform startPlayerReadyPosition;
    public Transform waitPosition;
    public Transform equipPosition;
    public Transform zoomPoint;
    public Transform shootPosition;
    /// <summary>
    /// True once aiming or FireReady is reached, and cleared on release. ZoomScope checks it every
    /// frame and aborts to the wait pose when it is false.
    /// </summary>
    private bool isMovePlayer = false;
    /// <summary>
    /// Euler angles recorded after a shot's random knock-off has been applied.
    /// </summary>
    public Vector3 shootLastHitRotation;
    /// <summary>
    /// Rest local position of the bullet model. During an equip it slides linearly to 0.2059 units
    /// further along negative local z.
    /// </summary>
    public Vector3 bulletStartPosition = new Vector3(0.007f, 0.012f, -0.0105f);

    // 銃手追従カメラ
    public FollowCamera bulletFollowCamera;
    // プレイヤーのカメラ
    public Camera playerCamera;
    // ボットのオーディオリスナー
    public GameObject audioListener;

    // AI
    private int fireAIwaitingTime = 0;
    /// <summary>
    /// The AI round's fire deadline, fireAIwaitingTime, is drawn as 6 or 7 seconds.
    /// fireAIwaitingTimer counts up to it, and passing 1.5 seconds lets the AI start equipping.
    /// </summary>
    private float fireAIwaitingTimer = 0.0f;
    /// <summary>
    /// True from a round's setup until its deadline; while the counters are zero it stops the setup
    /// from rerunning.
    /// </summary>
    private bool isAIReady = false;
    /// <summary>
    /// Set at the deadline; tells AIPlay to take its release branch on a later call.
    /// </summary>
    private bool isAIFire = false;
    /// <summary>
    /// Gate for AIPlay's equip-and-aim branch. It is false at the start of each round and set after
    /// 1.5 seconds.
    /// </summary>
    private bool isAIEquipGun = false;
    /// <summary>
    /// World point handed to ForceShoot as the hit position. Vector3.zero means a new one is
    /// fetched from MultiAIManager.
    /// </summary>
    private Vector3 aiTargetPosition = Vector3.zero;
    /// <summary>
    /// Number appended to the target child path. A value of 0 or less means a new number is
    /// fetched.
    /// </summary>
    private int aiTargetNo = 0;
    /// <summary>
    /// Maximum degrees per second for RotateTowards, with a fast (aiMoveSpeed) and slow
    /// (aiMoveDelaySpeed) pair. Both zero means a pair is chosen on the next aiming frame, and both
    /// are zeroed after each AI shot.
    /// </summary>
    private float aiMoveSpeed = 0f;
    private float aiMoveDelaySpeed = 0f;


    private void Start()
    {
    }

    /// <summary>
    /// Loads the equipment from userInfo, starts with motion blur off, and mirrors the SFX setting
    /// (default on) onto the optional audio listener object.
    /// </summary>
    public void Initialize()
    {
        ResetPlayerItem();
        // モーションブラーはデフォルトで切っておく
        playerCamera.GetComponent<MotionBlur>().enabled = false;

        // audioListener may be unassigned, so it is only toggled when present.
        if (audioListener != null)
        {
            audioListener.SetActive(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
        }
    }

    /// <summary>
    /// Applies userInfo's arm, rifle and bullet indices to the gun controller, then rewinds both
    /// reload animations.
    /// </summary>
    public void ResetPlayerItem()
    {
        equipGunController.ChangeArm((int)userInfo.currentArmIndex);
        equipGunController.ChangeRifle((int)userInfo.currentRiffleIndex);
        equipGunController.ChangeBullet((int)userInfo.currentBulletIndex, true);
        ResetGunControllerPosition();
    }

    //------------------------------------------------------------------------
    // チュートリアル演出用
    //------------------------------------------------------------------------
    public void OnTestButton()
    {
        // Plays the camera intro as a coroutine so it spreads over frames.
        StartCoroutine(StartDirection());
    }

    /// <summary>
    /// Moves the camera from the start pose to the ready pose over 1.5 seconds with t = currentTime
    /// / 1.5; at 0.75 s it is halfway. The loop can exit just short of t = 1, so the final lines
    /// snap exactly onto the ready pose.
    /// </summary>
    public IEnumerator StartDirection()
    {
        float currentTime = 0f;
        while (currentTime < 1.5f)
        {
            playerCamera.transform.position = Vector3.Slerp(startPlayerCameraPosition.position, startPlayerReadyPosition.position, currentTime / 1.5f);
            playerCamera.transform.rotation = Quaternion.Slerp(startPlayerCameraPosition.transform.rotation, startPlayerReadyPosition.rotation, currentTime / 1.5f);
            currentTime += Time.deltaTime;
            yield return null;
        }
        playerCamera.transform.position = startPlayerReadyPosition.position;
        playerCamera.transform.rotation = startPlayerReadyPosition.rotation;
    }
    //------------------------------------------------------------------------

    public void ResetPlayer(int stageTotalBulletCount)
    {
        // Puts the gun at the wait pose without reparenting it, and makes the current rotation the
        // recovery target. It then enters Wait, refills the hold time and passes the stage's
        // bullet count to the gun controller. The change-weapon button is always shown, but the
        // item buttons only in the three listed modes.
        equipGunController.transform.position = waitPosition.transform.position;
        equipGunController.transform.rotation = waitPosition.transform.rotation;
        playerControlRotateValue = transform.rotation;
        playerState = PlayerActionState.Wait;
        remainZoomTime = zoomTime;
        equipGunController.Initialize(stageTotalBulletCount);
        Common.InGameManager.changeWeaponButton.SetActive(true);
        Common.InGameManager.leftButtonsGrid.repositionNow = true;

        // 通常モードとシングルモードとシングルミニモードでのみ使用ボタンを表示
        if (GameManager.Instance.gamePlayMode == GamePlayMode.Normal ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            Common.InGameManager.disableWindUseItemButton.SetActive(true);
            Common.InGameManager.zoomUseItemButton.SetActive(true);
        }

        Common.InGameManager.RefreshBulletRemainCount();
    }

    /// <summary>
    /// On the Stage1 Normal tutorial the shot hint is hidden first. The gun then fires with
    /// Vector3.zero as the hit position, whereas ForceShoot passes a real one.
    /// </summary>
    public void OnShoot()
    {
        if (Common.mainUserInfo.currentStageIndex == StageType.Stage1 &&
            GameManager.Instance.gamePlayMode == GamePlayMode.Normal)
        {
            Common.InGameManager.tutorial_3_Shot_Desc.SetActive(false);
        }
        equipGunController.OnShoot(Vector3.zero);
    }

    public void OnContiShoot(bool state)
    {
        // Read by Update every frame: while true and the gun is FireReady or FireZoomReady,
        // OnShoot runs once per frame.
        isContiShoot = state;
    }

    /// <summary>
    /// Unless already zooming, marks Zoom and eases the gun toward zoomPoint (zoom in) or
    /// equipPosition (zoom out) with factor deltaTime * 20 per frame. The loop ends when Unity's
    /// approximate equality reports position and rotation equal, then reparents the gun and sets
    /// FireZoomReady or FireReady.
    /// </summary>
    private IEnumerator ZoomScope(bool isZoomIn)
    {
        if (playerState != PlayerActionState.Zoom)
        {
            playerState = PlayerActionState.Zoom;
            var posTrans = zoomPoint;
            if (isZoomIn == false) posTrans = equipPosition;

            while (equipGunController.transform.position != posTrans.position || equipGunController.transform.rotation != posTrans.rotation)
            {
                // 本人のみの処理
                equipGunController.transform.position = Vector3.Lerp(equipGunController.transform.position, posTrans.position, Time.deltaTime * 20f);
                equipGunController.transform.rotation = Quaternion.Lerp(equipGunController.transform.rotation, posTrans.rotation, Time.deltaTime * 20f);
                // If the aim has been released mid-move, the gun goes straight back to the wait
                // pose and parent and the coroutine ends, leaving playerState at Zoom.
                if (!isMovePlayer)
                {
                    // 何らかのキャンセル
                    equipGunController.transform.position = waitPosition.position;
                    equipGunController.transform.rotation = waitPosition.rotation;
                    equipGunController.gameObject.transform.parent = waitPosition.transform;
                    yield break;
                }
                yield return null;
            }

            if (isZoomIn == false)
            {
                equipGunController.gameObject.transform.parent = equipPosition.transform;
                playerState = PlayerActionState.FireReady;
            }
            else
            {
                equipGunController.gameObject.transform.parent = zoomPoint.transform;
                playerState = PlayerActionState.FireZoomReady;
            }
        }
    }

    void Update()
    {
        // カメラワークがあるため、敵が銃手カメラの場合は自分のカメラをofにします。
        if (bulletFollowCamera.gameObject.activeInHierarchy)
        {
            // Only one of the two cameras is active at a time: the player camera is off whenever
            // the bullet-follow camera is active. SetWaitPosition turns the follow camera off, so
            // the player camera returns on the next frame.
            playerCamera.gameObject.SetActive(false);
        }
        else
        {
            playerCamera.gameObject.SetActive(true);
        }

        // No input, AI or hold-time drain is processed when the player is not in control.
        if (!isPlayerControl)//自分がコントロール状態じゃないなら何もしない
        {
            return;
        }

        // The mode test relies on the enum's numeric order from Single_Mode to
        // TwoWay_Offline_Mode. The branch always ends with a return, so touch input and the Space
        // key are ignored while the AI plays.
        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Single_Mode &&
            GameManager.Instance.gamePlayMode <= GamePlayMode.TwoWay_Offline_Mode &&
            !NetworkManager.Instance.isMyTurn && !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart)
        {
            // ノーネットワークでマルチAI実行中

            if (fireAIwaitingTime == 0 && fireAIwaitingTimer == 0.0f && !isAIReady)
            {
                // 初回
                isAIEquipGun = false;
                // Round setup runs when both counters are zero and isAIReady is false. That holds
                // on the first frame and again on the frame after each deadline, because the
                // deadline step below zeroes them.
                isAIReady = true;
                // The integer Random.Range excludes its maximum, so the deadline is 6 or 7
                // seconds.
                fireAIwaitingTime = UnityEngine.Random.Range(6, 8);
                float startYaw = -2f;
                int randomSide;
                // A coin flip picks a starting yaw of -2 or +2 degrees, always with 3 degrees of
                // pitch.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    randomSide = 0;
                }
                else
                {
                    randomSide = 1;
                }
                if (randomSide != 0)
                {
                    startYaw = 2f;
                }
                transform.rotation = Quaternion.Euler(new Vector3(3f, startYaw, 0f));
            }
            // Same hold-time drain as the human path. It is skipped only in the Stage1 tutorial
            // outside Single_Mini and OfflineBattle.
            if (Common.mainUserInfo.currentStageIndex != StageType.Stage1 ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
                GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                if (playerState == PlayerActionState.FireReady)
                {
                    remainZoomTime -= Time.deltaTime;
                }
            }
            fireAIwaitingTimer += Time.deltaTime;
            // At the deadline the round is closed. Zeroing touchStartPoz makes the next AIPlay
            // call restart the synthetic drag from screen centre, and isAIFire then drives the
            // release.
            if (fireAIwaitingTimer > fireAIwaitingTime && isAIReady)
            {
                isAIReady = false;
                fireAIwaitingTimer = 0.0f;
                touchStartPoz = Vector2.zero;
                isAIFire = true;
                fireAIwaitingTime = 0;
            }
            AIPlay();

            // Equipping is allowed once 1.5 seconds of the round have passed.
            if (fireAIwaitingTimer > 1.5f)
            {
                isAIEquipGun = true;
            }
            return;
        }

        // Held fire (Space key or OnContiShoot) fires every frame while ready, with no limit in
        // this method.
        if (isContiShoot)
        {
            if (playerState == PlayerActionState.FireReady ||
               playerState == PlayerActionState.FireZoomReady)
            {
                OnShoot();
            }
        }

        // 発射準備状態になったら弾道をリセットバウンドさせる
        if (playerState == PlayerActionState.FireReady && playerControlRotateValue != transform.rotation)
        {
            // Eases back toward the stored aim while FireReady, undoing shot knock-off or any
            // other rotation change.
            transform.rotation = Quaternion.Lerp(transform.rotation, playerControlRotateValue, Time.deltaTime * recoveryBounce / bounceRemainTime);
        }

        // The hold time drains only while FireReady; Wait and Equip do not use it up.
        if (Common.mainUserInfo.currentStageIndex != StageType.Stage1 ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
            GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            if (playerState == PlayerActionState.FireReady)
            {
                remainZoomTime -= Time.deltaTime;
            }
        }

        // Input.mousePosition has its origin at the bottom-left, so only presses below mid-screen
        // start a drag.
        if (Input.GetMouseButtonDown(0) && Input.mousePosition.y < Screen.height * 0.5f)
        {
            isTouchDragStart = true;
            touchStartPoz = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && isTouchDragStart && remainZoomTime > 0f)
        {
            // Equipping advances only while the press is held, so lifting early leaves the release
            // branch to cancel.
            if (playerState == PlayerActionState.Wait ||
                playerState == PlayerActionState.Equip)
            {
                // First frame of an equip. The gun and arm Reload animations play at
                // reloadDefaultSpeed plus the user's bonus, and the equip timer restarts.
                if (playerState == PlayerActionState.Wait)
                {
                    AnimationState reloadAnim = equipGunController.armResourceObject.GetComponentInChildren<Animation>()["Reload"];
                    float reloadSpeedValue = Common.reloadDefaultSpeed + userInfo.GetAddReloadSpeed();
                    equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed = reloadSpeedValue;
                    reloadAnim.speed = reloadSpeedValue;
                    equipGunController.gunResourceObject.GetComponentInChildren<Animation>().Play();
                    equipGunController.armResourceObject.GetComponentInChildren<Animation>().Play("Reload");
                    stateChangeTime = 0.0f;
                    Common.InGameManager.SendEquipWeapon();
                    SoundManager.Instance.PlaySFX("bowready");
                }

                // Equip duration equals clip length divided by playback speed; for example, a 1.0
                // s clip at speed 2 gives 0.5 s.
                float reloadTime = equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].length / equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed;
                playerState = PlayerActionState.Equip;
                // All three blends share t = stateChangeTime / reloadTime: ease-out for gun
                // position, ease-in for gun rotation, and linear for the bullet pull-back.
                equipGunController.transform.position = Vector3.Lerp(waitPosition.transform.position, equipPosition.transform.position, EasingCurveCalc.easeOutSine(0.0f, 1.0f, stateChangeTime / reloadTime));
                equipGunController.transform.rotation = Quaternion.Lerp(waitPosition.transform.rotation, equipPosition.transform.rotation, EasingCurveCalc.easeInSine(0.0f, 1.0f, stateChangeTime / reloadTime));
                equipGunController.bulletResourceObject.transform.localPosition = Vector3.Lerp(bulletStartPosition, bulletStartPosition + new Vector3(0f, 0f, -0.2059f), EasingCurveCalc.linear(0.0f, 1.0f, stateChangeTime / reloadTime));

                // 発射可能!
                if (stateChangeTime >= reloadTime)
                {
                    // The scope path runs for the main player in control or in OfflineBattle. The
                    // breath sound plays only while the field of view is exactly 60, which is the
                    // value SetWaitPosition sets, so only on the first scope frame.
                    if (Common.InGameManager.mainPlayer.isPlayerControl ||
                        GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        // カメラをスコープ状態に移行
                        if (playerCamera.fieldOfView == 60f)
                        {
                            // リロード効果音
                            SoundManager.Instance.PlaySFX("voice_man_breath");
                        }
                        // Lerp toward 30 never reaches it, so crossing below 31 ends the zoom with
                        // a snap. At 60 fps with no bonus the gap shrinks about 13% per frame,
                        // which takes about 24 frames (0.4 s).
                        if (playerCamera.fieldOfView >= 31f)
                        {
                            playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, 30f, Time.deltaTime * 8f * (1f + userInfo.GetAddReloadSpeed()));
                        }
                        else
                        {
                            playerCamera.fieldOfView = 30f;

                            {
                                //以下構え状態 カメラがスコープ状態に移行されました。

                                equipGunController.transform.position = equipPosition.transform.position;
                                // Once scoped, the gun snaps to the equip pose and is parented
                                // under equipPosition so it follows that transform.
                                equipGunController.transform.rotation = equipPosition.transform.rotation;

                                playerState = PlayerActionState.FireReady;
                                equipGunController.gameObject.transform.parent = equipPosition.transform;
                                isMovePlayer = true;

                                // The ready effect is parented to the camera and placed 1.5 units
                                // below and 1 unit ahead of it.
                                GameObject readyEffect = Instantiate(
                                    Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true),
                                    playerCamera.transform) as GameObject;
                                readyEffect.transform.localPosition = new Vector3(0f, -1.5f, 1f);
                                SoundManager.Instance.PlaySFX("std_shotready");
                                // This idle loop is started here and stopped by name when the drag
                                // is released.
                                SoundManager.Instance.PlaySFX("bowropeidle", 0f, true);
                                if (Prefs.GetBoolean(PrefsKeys.Vibrate, false))
                                {
                                    Vibration.Vibrate(100);
                                }
                                // The hold-time UI is hidden when it is not this side's turn in
                                // the offline-capable modes, and shown otherwise.
                                if (!NetworkManager.Instance.isMyTurn && GameManager.Instance.gamePlayMode >= GamePlayMode.Single_Mode &&
                                    GameManager.Instance.gamePlayMode <= GamePlayMode.TwoWay_Offline_Mode)
                                {
                                    Common.InGameManager.remainScopeTimeGameZoomUI.gameObject.SetActive(false);
                                }
                                else
                                {
                                    Common.InGameManager.remainScopeTimeGameZoomUI.gameObject.SetActive(true);
                                }
                                Common.InGameManager.warringAlertUI.gameObject.SetActive(false);

                                // チュートリアル
                                if (Common.mainUserInfo.currentStageIndex == StageType.Stage1 &&
                                    GameManager.Instance.gamePlayMode == GamePlayMode.Normal)
                                {
                                    // Tutorial step: show the aim sphere and move the hint from
                                    // "equip" to "aim".
                                    Common.InGameManager.stageController.transform.FindChild("TutorialPointSphere").gameObject.SetActive(true);
                                    Common.InGameManager.tutorial_1_EquipRifle_Desc.SetActive(false);
                                    Common.InGameManager.tutorial_2_Aim_Desc.SetActive(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the scope path, the gun reaches FireReady immediately with the
                        // effect and sound, but without zoom, vibration or tutorial steps.
                        equipGunController.transform.position = equipPosition.transform.position;
                        equipGunController.transform.rotation = equipPosition.transform.rotation;

                        playerState = PlayerActionState.FireReady;
                        equipGunController.gameObject.transform.parent = equipPosition.transform;
                        isMovePlayer = true;

                        GameObject readyEffect = Instantiate(
                            Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true),
                            playerCamera.transform) as GameObject;
                        readyEffect.transform.localPosition = new Vector3(0f, -1.5f, 1f);
                        SoundManager.Instance.PlaySFX("std_shotready");
                    }
                }
                else
                {
                    // The timer advances only before completion, so on the scope path it holds at
                    // reloadTime while the field of view narrows.
                    stateChangeTime += Time.deltaTime;
                }
            }

            Vector2 touchNowPoz = Input.mousePosition;

            // Extra gain in the second half of the hold time, used to make late aiming twitchier.
            // With zoomTime 16 and 4 s left, sub = (0.5 - 0.25) * 50 = 12.5 and the gain goes from
            // 10 to 22.5; at 0 s left it adds 25.
            float sub = 0f;
            if (Common.mainUserInfo.currentStageIndex != StageType.Stage1 ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
                GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                if (remainZoomTime < zoomTime / 2f)
                {
                    sub = (0.5f - remainZoomTime / zoomTime) * 50f;
                }
            }
            else
            {
                sub = 0f;
            }

            // ここでチュートリアルで10Pointを狙えてるかチェック
            bool isResetAimRotation = false;
            // In the Stage1 Normal tutorial, a 50-unit ray from shootPosition checks for a
            // ScoreHitPoint-tagged collider whose name contains "10".
            if (Common.mainUserInfo.currentStageIndex == StageType.Stage1)
            {
                if (GameManager.Instance.gamePlayMode == GamePlayMode.Normal)
                {
                    Debug.DrawRay(shootPosition.position, shootPosition.forward * 50f, Color.black, 0.0f);
                    RaycastHit hit;
                    if (Physics.Raycast(shootPosition.position, shootPosition.forward * 1.1f, out hit, 50.0f))
                    {
                        if (hit.collider.gameObject.tag.Contains("ScoreHitPoint") && hit.collider.gameObject.name.Contains("10"))
                        {
                            // On a hit, the aim is locked to a fixed pitch and this frame's drag
                            // rotation is skipped, and the hints move from "aim" to "shoot".
                            isResetAimRotation = true;
                            Common.InGameManager.tutorial_2_Aim_Desc.SetActive(false);
                            Common.InGameManager.tutorial_3_Shot_Desc.SetActive(true);
                            Common.InGameManager.stageController.transform.FindChild("TutorialPointSphere").gameObject.SetActive(false);
                            transform.rotation = Quaternion.Euler(-0.1f, 0f, 0f);
                        }
                    }
                }
            }

            // Rotation per frame follows the offset from the drag start, not finger movement, so
            // holding an offset keeps turning. For example, on a 1080-wide screen with gain 10, a
            // 216 px offset gives 216 * 10 / 1080 / 2 = 1, and with * 0.0167 * 15 that is about
            // 0.25 degrees per frame at 60 fps.
            float hori = ((touchNowPoz.x - touchStartPoz.x) * (this.controlPower + sub)) / Screen.width / 2 * Time.deltaTime * 15f;
            float vert = ((touchNowPoz.y - touchStartPoz.y) * (this.controlPower + sub)) / Screen.height / 2 * Time.deltaTime * 15f;

            if (!isResetAimRotation)
            {
                Rotation(hori, vert);
            }

            // The resulting aim angles are sent on every held frame, whether or not the rotation
            // changed.
            Common.InGameManager.SendMoveAim(transform.rotation.eulerAngles);

            isMovePlayer = true;

            // 武器銃、使用ボタンを非表示
            Common.InGameManager.changeWeaponButton.SetActive(false);
            // The change-weapon, item and bullet-count UI stays hidden while aiming;
            // SetWaitPosition or ResetPlayer shows it again.
            Common.InGameManager.disableWindUseItemButton.SetActive(false);
            Common.InGameManager.zoomUseItemButton.SetActive(false);
            Common.InGameManager.bulletRemainCountGroup.gameObject.SetActive(false);
            Common.InGameManager.leftButtonsGrid.repositionNow = true;
        }
        else if (isTouchDragStart)
        {
            // Release happens on mouse-up or when the hold time has run out while the drag is
            // still marked active.
            if (remainZoomTime <= 0f || Input.GetMouseButtonUp(0))
            {
                // ここでチュートリアルで10Pointを狙えてるかチェック
                if (Common.mainUserInfo.currentStageIndex == StageType.Stage1 &&
                    GameManager.Instance.gamePlayMode == GamePlayMode.Normal)
                {
                    // In the Stage1 Normal tutorial the release is ignored unless the ray hits an
                    // object named with "10". The early return also skips the Space key handling
                    // for this frame.
                    Debug.DrawRay(shootPosition.position, shootPosition.forward * 50f, Color.black, 0.0f);
                    RaycastHit hit;
                    if (Physics.Raycast(shootPosition.position, shootPosition.forward * 1.1f, out hit, 50.0f))
                    {
                        if (hit.collider.gameObject.name.Contains("10") == false)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // The gun's Reload state is set to time 0 and speed -1, the same rewind
                // ResetGunControllerPosition applies to the arm as well.
                equipGunController.gunResourceObject.GetComponentInChildren<Animation>().Play();
                equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].time = 0;
                equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed = -1f;

                equipGunController.bulletResourceObject.transform.localPosition = bulletStartPosition;
                SoundManager.Instance.StopSFX("bowropeidle");

                // Only a fully ready gun fires. A random knock-off of up to 1 degree on each axis
                // then goes through Rotation, so it is bounded by the same limits and becomes the
                // new recovery target.
                if (playerState == PlayerActionState.FireReady)
                {
                    Common.InGameManager.exitButton.SetActive(false);
                    OnShoot();
                    // 発射後のズレを再現
                    Rotation(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                    shootLastHitRotation = this.transform.rotation.eulerAngles;
                }
                else
                {
                    // Releasing before FireReady cancels: the animations rewind, the wait pose is
                    // restored and the cancel is sent. The exit button comes back only when not
                    // connected and not in multi-AI.
                    ResetGunControllerPosition();

                    // 待機位置に戻す
                    SetWaitPosition();
                    Common.InGameManager.SendEquipWeaponCancel();
                    if (!NetworkManager.Instance.isConnected)
                    {
                        Common.InGameManager.exitButton.SetActive(true);
                    }
                    if (MultiAIManager.Instance.isMultiAIStart)
                    {
                        Common.InGameManager.exitButton.SetActive(false);
                    }
                }
                // The drag and held-fire state are cleared whichever way the release went.
                touchStartPoz = Vector2.zero;
                isMovePlayer = false;
                isContiShoot = false;
                isTouchDragStart = false;
            }
        }

        // Space starts and stops held fire, the same as OnContiShoot.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            isContiShoot = true;
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            isContiShoot = false;
        }
    }

    /// <summary>
    /// Full return to idle: the gun goes back to the wait pose and parent, the field of view to 60,
    /// the hold time to full and the state to Wait. It also restores the UI and turns off the
    /// bullet-follow camera, then puts the player camera at the ready pose.
    /// </summary>
    public void SetWaitPosition()
    {
        equipGunController.transform.position = waitPosition.transform.position;
        equipGunController.transform.rotation = waitPosition.transform.rotation;
        equipGunController.gameObject.transform.parent = waitPosition.transform;
        playerCamera.fieldOfView = 60f;
        remainZoomTime = zoomTime;
        playerState = PlayerActionState.Wait;
        Common.InGameManager.changeWeaponButton.SetActive(true);
        Common.InGameManager.leftButtonsGrid.repositionNow = true;
        if (GameManager.Instance.gamePlayMode == GamePlayMode.Normal ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            Common.InGameManager.disableWindUseItemButton.SetActive(true);
            Common.InGameManager.zoomUseItemButton.SetActive(true);
        }

        // Clearing the follow camera here lets Update reactivate the player camera on the next
        // frame.
        bulletFollowCamera.gameObject.SetActive(false);
        bulletFollowCamera.zoomTarget = null;
        Common.InGameManager.RefreshBulletRemainCount();

        playerCamera.transform.position = startPlayerReadyPosition.position;
        playerCamera.transform.rotation = startPlayerReadyPosition.rotation;
    }

    /// <summary>
    /// Turns the player by hori degrees about its local up and vert degrees about its local left,
    /// checking each axis separately. A step on an axis is rolled back entirely if the clamp result
    /// lands on that axis's bound, so the aim stops at the limit rather than sliding along it.
    /// </summary>
    public void Rotation(float hori, float vert)
    {
        // 左右(ここでは水平判定)
        Quaternion beforeRot = this.transform.rotation;
        this.transform.Rotate(Vector3.up, hori);

        float c = ClientUtil.ClampAngle(this.transform.localRotation.y, horiRotMaxValue, -horiRotMaxValue);
        if (c == horiRotMaxValue || c == -horiRotMaxValue)
        {
            this.transform.rotation = beforeRot;
        }

        // 上下(ここでは垂直判定)
        beforeRot = transform.rotation;
        this.transform.Rotate(Vector3.left, vert);

        c = ClientUtil.ClampAngle(this.transform.localRotation.x, vertRotMaxValue, -vertRotMaxValue);
        if (c == vertRotMaxValue || c == -vertRotMaxValue)
        {
            this.transform.rotation = beforeRot;
        }

        Quaternion rot = this.transform.rotation;
        // The quaternion's z component is zeroed directly to suppress the roll that alternating
        // local yaw and pitch turns build up.
        rot.z = 0f;
        this.transform.rotation = rot;
        // Every Rotation call becomes the recovery target for Update's ease-back.
        playerControlRotateValue = this.transform.rotation;
    }

    /// <summary>
    /// The combo resets to 0 before incrementing only if strictly more than contiComboLimitTime has
    /// passed since the last hit. With a limit of 3 s and a last hit at 10 s, a hit at 12 s makes
    /// the next count, while a hit at 14 s restarts at 1.
    /// </summary>
    public void ComboCalc()
    {
        if (lastComboHitTime + Common.contiComboLimitTime < Time.time)
        {
            comboCount = 0;
        }
        comboCount++;
        lastComboHitTime = Time.time;
        Common.InGameManager.RefreshComboCount(comboCount, false);
    }

    public void EndCombo()
    {
        // Clears the count and hides the combo display.
        comboCount = 0;
        Common.InGameManager.DisComboCount();
    }


    /// <summary>
    /// Replays an equip from outside the input path, unless one is already under way. It uses the
    /// same reload-speed animation start and eased blends as Update, then snaps to FireReady with
    /// the ready effect. There is no zoom, sound or network send. It also runs from FireReady,
    /// restarting the equip.
    /// </summary>
    public IEnumerator ForceEquipWeaponDirection()
    {
        if (playerState != PlayerActionState.Equip)
        {
            StopForcePlayerRotation();
            AnimationState reloadAnim = equipGunController.armResourceObject.GetComponentInChildren<Animation>()["Reload"];
            float reloadSpeedValue = Common.reloadDefaultSpeed + userInfo.GetAddReloadSpeed();
            equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed = reloadSpeedValue;
            reloadAnim.speed = reloadSpeedValue;
            equipGunController.gunResourceObject.GetComponentInChildren<Animation>().Play();
            equipGunController.armResourceObject.GetComponentInChildren<Animation>().Play("Reload");
            stateChangeTime = 0.0f;

            float reloadTime = equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].length / equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed;
            // Advances one frame at a time until the timer reaches reloadTime, then ends with
            // yield break.
            while (true)
            {
                playerState = PlayerActionState.Equip;
                equipGunController.transform.position = Vector3.Lerp(waitPosition.transform.position, equipPosition.transform.position, EasingCurveCalc.easeOutSine(0.0f, 1.0f, stateChangeTime / reloadTime));
                equipGunController.transform.rotation = Quaternion.Lerp(waitPosition.transform.rotation, equipPosition.transform.rotation, EasingCurveCalc.easeInSine(0.0f, 1.0f, stateChangeTime / reloadTime));
                equipGunController.bulletResourceObject.transform.localPosition = Vector3.Lerp(bulletStartPosition, bulletStartPosition + new Vector3(0f, 0f, -0.2059f), EasingCurveCalc.linear(0.0f, 1.0f, stateChangeTime / reloadTime));

                // 発射可能!
                if (stateChangeTime >= reloadTime)
                {
                    equipGunController.transform.position = equipPosition.transform.position;
                    equipGunController.transform.rotation = equipPosition.transform.rotation;

                    playerState = PlayerActionState.FireReady;
                    equipGunController.gameObject.transform.parent = equipPosition.transform;
                    isMovePlayer = true;

                    GameObject readyEffect = Instantiate(Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true), playerCamera.transform) as GameObject;
                    readyEffect.transform.localPosition = new Vector3(0f, -1.5f, 1f);
                    Common.InGameManager.warringAlertUI.gameObject.SetActive(false);
                    yield break;
                }
                else
                {
                    stateChangeTime += Time.deltaTime;
                    yield return null;
                }
            }
        }
    }

    public void ForceEquipWeaponCancelDirection()
    {
        // Only a ready gun can be cancelled this way. It stops the rotation smoothing, rewinds the
        // animations and returns to Wait. The gun transform and parent are left as they are,
        // whereas SetWaitPosition also moves them.
        if (playerState != PlayerActionState.FireReady)
        {
            return;
        }
        StopForcePlayerRotation();
        ResetGunControllerPosition();
        playerState = PlayerActionState.Wait;
    }

    /// <summary>
    /// Touches only the gun and arm animations, not any transform: each Reload state is set to time
    /// 0 and speed -1 after Play.
    /// </summary>
    public void ResetGunControllerPosition()
    {
        equipGunController.gunResourceObject.GetComponentInChildren<Animation>().Play();
        equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].time = 0;
        equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed = -1f;

        equipGunController.armResourceObject.GetComponentInChildren<Animation>().Play();
        equipGunController.armResourceObject.GetComponentInChildren<Animation>()["Reload"].time = 0;
        equipGunController.armResourceObject.GetComponentInChildren<Animation>()["Reload"].speed = -1f;
    }

    /// <summary>
    /// Snaps to the given aim before firing so the shot uses exactly that rotation. The random
    /// knock-off and animation rewind come after the shot.
    /// </summary>
    public void ForceShoot(Vector3 shootSnapRotation, Vector3 hitPosition)
    {
        StopForcePlayerRotation();
        transform.rotation = Quaternion.Euler(shootSnapRotation);
        equipGunController.OnShoot(hitPosition);
        // 発射後のズレを再現
        Rotation(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        ResetGunControllerPosition();
    }

    /// <summary>
    /// currentTime is the time since the last ForcePlayerRotation call and drives the smoothing
    /// ramp. forcePlayerRotationValue is the target Euler rotation, and the coroutine handle is
    /// null whenever smoothing is not running.
    /// </summary>
    private float currentTime = 0.0f;
    private Vector3 forcePlayerRotationValue = Vector3.zero;
    private Coroutine deadReckoningPlayerRotCoro;

    /// <summary>
    /// Repeated calls only retarget and restart the ramp; a new coroutine starts only when none is
    /// running.
    /// </summary>
    public void ForcePlayerRotation(Vector3 snapRotation)
    {
        forcePlayerRotationValue = snapRotation;
        currentTime = 0.0f;
        if (deadReckoningPlayerRotCoro == null)
        {
            deadReckoningPlayerRotCoro = StartCoroutine(DeadReckoningPlayerRotation());
        }
    }

    /// <summary>
    /// Nulling the handle lets the next ForcePlayerRotation start a fresh coroutine.
    /// </summary>
    private void StopForcePlayerRotation()
    {
        if (deadReckoningPlayerRotCoro != null)
        {
            StopCoroutine(deadReckoningPlayerRotCoro);
        }
        deadReckoningPlayerRotCoro = null;
    }

    /// <summary>
    /// Yields first, so the first step lands on the next frame. The Lerp factor currentTime / 0.25
    /// * 0.1 ramps from 0 to 0.1 at 0.25 s and 1 at 2.5 s, after which Quaternion.Lerp clamps and
    /// the rotation sits on the target.
    /// </summary>
    private IEnumerator DeadReckoningPlayerRotation()
    {
        while (true)
        {
            yield return null;
            if (deadReckoningPlayerRotCoro != null)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(forcePlayerRotationValue), currentTime / 0.25f * 0.1f);
                currentTime += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Plays one AI turn per call using the same touch-state fields as a human drag. The first call
    /// seeds a drag at screen centre. Later calls equip and aim while isAIEquipGun is set and
    /// isAIFire is not, and a call with isAIFire set or the hold time gone fires or cancels.
    /// </summary>
    private void AIPlay()
    {
        // The exit button is hidden on every AI frame.
        Common.InGameManager.exitButton.SetActive(false);
        if (touchStartPoz == Vector2.zero)
        {
            isTouchDragStart = true;
            touchStartPoz = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        }
        else
        {
            // The synthetic hold lasts while the hold time remains, equipping is allowed and no
            // fire has been requested.
            if (isTouchDragStart && remainZoomTime > 0f && !isAIFire && isAIEquipGun)
            {
                if (playerState == PlayerActionState.Wait ||
                    playerState == PlayerActionState.Equip)
                {
                    // The AI equip matches the human one but skips the scope zoom and the network
                    // send.
                    if (playerState == PlayerActionState.Wait)
                    {
                        AnimationState reloadAnim = equipGunController.armResourceObject.GetComponentInChildren<Animation>()["Reload"];
                        float reloadSpeedValue = Common.reloadDefaultSpeed + userInfo.GetAddReloadSpeed();
                        equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed = reloadSpeedValue;
                        reloadAnim.speed = reloadSpeedValue;
                        equipGunController.gunResourceObject.GetComponentInChildren<Animation>().Play();
                        equipGunController.armResourceObject.GetComponentInChildren<Animation>().Play("Reload");
                        stateChangeTime = 0.0f;
                        SoundManager.Instance.PlaySFX("bowready");
                    }

                    // Same duration rule as the human path: clip length divided by playback speed.
                    float reloadTime = equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].length / equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed;
                    playerState = PlayerActionState.Equip;
                    equipGunController.transform.position = Vector3.Lerp(waitPosition.transform.position, equipPosition.transform.position, EasingCurveCalc.easeOutSine(0.0f, 1.0f, stateChangeTime / reloadTime));
                    equipGunController.transform.rotation = Quaternion.Lerp(waitPosition.transform.rotation, equipPosition.transform.rotation, EasingCurveCalc.easeInSine(0.0f, 1.0f, stateChangeTime / reloadTime));
                    equipGunController.bulletResourceObject.transform.localPosition = Vector3.Lerp(bulletStartPosition, bulletStartPosition + new Vector3(0f, 0f, -0.2059f), EasingCurveCalc.linear(0.0f, 1.0f, stateChangeTime / reloadTime));

                    // 発射可能!
                    if (stateChangeTime >= reloadTime)
                    {
                        equipGunController.transform.position = equipPosition.transform.position;
                        equipGunController.transform.rotation = equipPosition.transform.rotation;

                        playerState = PlayerActionState.FireReady;
                        equipGunController.gameObject.transform.parent = equipPosition.transform;
                        isMovePlayer = true;

                        GameObject readyEffect = Instantiate(Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true), playerCamera.transform) as GameObject;
                        readyEffect.transform.localPosition = new Vector3(0f, -1.5f, 1f);
                        SoundManager.Instance.PlaySFX("std_shotready");
                    }
                    else
                    {
                        stateChangeTime += Time.deltaTime;
                    }
                }

                // Aiming starts only once the gun is ready.
                if (playerState == PlayerActionState.FireReady)
                {
                    Vector2 touchNowPoz = touchStartPoz;
                    // A target point is fetched when none is held or when the manager's targetNo
                    // is 0 or less.
                    if (aiTargetPosition == Vector3.zero || MultiAIManager.Instance.targetNo <= 0)
                    {
                        aiTargetPosition = MultiAIManager.Instance.GetAiTargetPosition();
                    }

                    if (aiTargetNo <= 0)
                    {
                        aiTargetNo = MultiAIManager.Instance.GetTargetNo();
                    }
                    // The target is looked up by a child path built from aiTargetNo; if it is not
                    // found, the random-walk aim below is used.
                    Transform target = Common.InGameManager.stageController.transform.FindChild("NormalCircleTarget_Rival/TargetCore/" + aiTargetNo.ToString());

                    if (target == null)
                    {
                        float sub = 0f;

                        if (remainZoomTime < zoomTime / 2f)
                        {
                            sub = (0.5f - remainZoomTime / zoomTime) * 50f;
                        }

                        // Integer Random.Range gives a step of 5 to 9 px and a speed of 10 to 14.
                        // The signs of the rotation's quaternion x and y components push
                        // touchStartPoz away from the fixed centre, so the offset, and the turn
                        // rate, grow frame by frame; at a step of 7, ten frames make a 70 px
                        // offset.
                        float aimStep = UnityEngine.Random.Range(5, 10);
                        float aimSpeed = UnityEngine.Random.Range(10, 15);
                        if (transform.rotation.x > 0f)
                        {
                            touchStartPoz.x -= aimStep;
                        }
                        else
                        {
                            touchStartPoz.x += aimStep;
                        }
                        if (transform.rotation.y > 0f)
                        {
                            touchStartPoz.y -= aimStep;
                        }
                        else
                        {
                            touchStartPoz.y += aimStep;
                        }
                        // Same drag-to-rotation formula as the human path, using the random
                        // aimSpeed in place of 15.
                        float hori = ((touchNowPoz.x - touchStartPoz.x) * (controlPower + sub)) / Screen.width / 2f * Time.deltaTime * aimSpeed;
                        float vert = ((touchNowPoz.y - touchStartPoz.y) * (controlPower + sub)) / Screen.height / 2f * Time.deltaTime * aimSpeed;
                        Rotation(hori, vert);
                    }
                    else
                    {
                        //セカンドならちょっと詰める
                        if (aiMoveSpeed <= 0f && aiMoveDelaySpeed <= 0f)
                        {
                            if (fireAIwaitingTime > 6)
                            {
                                //セカンドのCPU
                                if (aiTargetNo > 10)
                                {
                                    aiMoveSpeed = 2.5f;
                                    aiMoveDelaySpeed = 1.0f;
                                }
                                else
                                {
                                    aiMoveSpeed = 2.0f;
                                    aiMoveDelaySpeed = 0.5f;
                                }
                            }
                            else
                            {
                                //ファースト
                                if (aiTargetNo > 10)
                                {
                                    aiMoveSpeed = 2.7f;
                                    aiMoveDelaySpeed = 1.2f;
                                }
                                else
                                {
                                    aiMoveSpeed = 2.2f;
                                    aiMoveDelaySpeed = 0.7f;
                                }
                            }
                        }

                        // Each frame a coin flip picks the fast or slow rate for turning toward
                        // the target.
                        Quaternion newRotation = Quaternion.LookRotation(target.transform.position - transform.position);
                        this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, newRotation,
                            UnityEngine.Random.Range(0, 2) != 0 ? (Time.deltaTime * aiMoveSpeed) : (Time.deltaTime * aiMoveDelaySpeed));
                    }
                    isMovePlayer = true;
                }
                // 武器銃、使用ボタンを非表示
                Common.InGameManager.changeWeaponButton.SetActive(false);
                Common.InGameManager.disableWindUseItemButton.SetActive(false);
                Common.InGameManager.zoomUseItemButton.SetActive(false);
                Common.InGameManager.bulletRemainCountGroup.gameObject.SetActive(false);
                Common.InGameManager.leftButtonsGrid.repositionNow = true;
            }
            else
            {
                if (isTouchDragStart)
                {
                    // Release happens when fire has been requested or the hold time has run out.
                    if (remainZoomTime <= 0f ||
                        isAIFire)
                    {
                        isAIFire = false;
                        equipGunController.gunResourceObject.GetComponentInChildren<Animation>().Play();
                        equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].time = 0;
                        equipGunController.gunResourceObject.GetComponentInChildren<Animation>()["Reload"].speed = -1f;

                        equipGunController.bulletResourceObject.transform.localPosition = bulletStartPosition;
                        SoundManager.Instance.StopSFX("bowropeidle");

                        if (playerState == PlayerActionState.FireReady)
                        {
                            Common.InGameManager.exitButton.SetActive(false);
                            // Fires at the held target point, then clears the target, equip flag
                            // and speeds, and resets the start pose for the next round.
                            ForceShoot(this.transform.rotation.eulerAngles,
                                aiTargetPosition);
                            aiTargetPosition = Vector3.zero;
                            shootLastHitRotation = this.transform.rotation.eulerAngles;
                            isAIEquipGun = false;
                            aiTargetNo = 0;

                            float startYaw = -2f;
                            int randomSide;
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                randomSide = 0;
                            }
                            else
                            {
                                randomSide = 1;
                            }
                            if (randomSide != 0)
                            {
                                startYaw = 2f;
                            }
                            this.transform.rotation = Quaternion.Euler(new Vector3(3f, startYaw, 0f));
                            aiMoveSpeed = 0f;
                            aiMoveDelaySpeed = 0f;
                        }
                        else
                        {
                            // Not ready at release: rewind and return to the wait pose. Unlike the
                            // human path, no cancel is sent.
                            ResetGunControllerPosition();

                            // 待機位置に戻す
                            SetWaitPosition();
                            if (!NetworkManager.Instance.isConnected)
                            {
                                Common.InGameManager.exitButton.SetActive(true);
                            }
                            if (MultiAIManager.Instance.isMultiAIStart)
                            {
                                Common.InGameManager.exitButton.SetActive(false);
                            }
                        }
                        // The synthetic drag state is cleared so the next call seeds a new drag.
                        touchStartPoz = Vector2.zero;
                        isMovePlayer = false;
                        isContiShoot = false;
                        isTouchDragStart = false;
                    }
                }
            }
        }
    }
}
