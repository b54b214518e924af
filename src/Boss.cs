/*
 * Drives a boss enemy that chases the player car. After reset it drops from above, trails the car
 * by normalDis and drifts sideways toward the car's x. Every attackInterval seconds it starts a
 * jump or a ball throw, and it dies once curAttackCount reaches totalAttackCount. FixedUpdate does
 * the per-step motion, ball flight and timers. The public methods readyAttackOver,
 * cookieBossThrowBall, jumpMaxOver and attackOver are called from outside to move an attack
 * through its phases. Shared flags (ready, isReady, readyAttack, canAttack, attacking, dying)
 * decide which branch FixedUpdate takes, and reset must run first because it caches trans, anim
 * and camTrans.
 */
using UnityEngine;
using NorvaDex.Utils;

public class Boss : MonoBehaviour
{
    public enum BOSS_TYPE
    {
        BigMouth,
        BigCookie
    }

    public enum ANIM_STATE
    {
        run,
        readyJump,
        jumpAttack,
        readyBall,
        ballAttack,
        die
    }

    public enum ATTACK_TYPE
    {
        Ball,
        Jump
    }

    /// <summary>
    /// Life change passed to PlayerCar.flashCar when the boss body touches the car.
    /// </summary>
    public int lossLife = -2;
    /// <summary>
    /// Trailing distance along z: the drop, the idle phase and reset all aim for the car's z minus
    /// this value.
    /// </summary>
    public float normalDis = 50f;
    /// <summary>
    /// Anchor where balls are held before release and where they start their flight.
    /// </summary>
    public Transform ballPosTrans;
    public BOSS_TYPE bossType = BOSS_TYPE.BigMouth;

    private float attackDis = 50f;

    private Animation anim;
    private Transform trans;
    private bool ready;
    private float attackTime;
    /// <summary>
    /// Idle seconds between attacks, counted in attackTime only while canAttack is false.
    /// </summary>
    private float attackInterval = 2f;
    private bool canAttack;
    private ATTACK_TYPE attackType;
    private bool sideMoving;
    private float sideMoveTime;
    private float sideMoveInteval = 1f;
    private float sideMovePosX;
    /// <summary>
    /// Half the boss collider's world width, set in reset, used to keep side-move targets inside
    /// the scene width.
    /// </summary>
    private float halfBoundW;

    private bool attacking;
    /// <summary>
    /// During a jump, jumpDis is the height change per step; it starts at initJumpDis and grows by
    /// jumpAcc, and jumpMaxOver flips both signs for the descent.
    /// </summary>
    private float initJumpDis = 0.5f;
    private float jumpDis = 0.2f;
    private float jumpAcc = 0.08f;
    private Transform camTrans;

    private Item curBall1;
    private int totalAttackCount;
    private int curAttackCount;
    private bool isReady;
    private float readyTime;
    private bool curBall1MovingX;
    private float curBall1TargetX;
    private bool dying;
    private float dyingTime;
    private Item curBall2;
    private bool curBall2MovingX;
    private float curBall2TargetX;
    private Vector3 moveSpeed = Vector3.zero;
    /// <summary>
    /// True during an attack wind-up, from the start of an attack until readyAttackOver; it stops
    /// the forward translation in FixedUpdate.
    /// </summary>
    private bool readyAttack;
    /// <summary>
    /// Chance of a second ball per throw, set in reset; -1 means a second ball is never thrown.
    /// </summary>
    private float ball2Rate = -1f;

    /// <summary>
    /// Order matches ANIM_STATE, so (int)ANIM_STATE indexes both this array and animSpeed.
    /// </summary>
    private static string[] animStateNames = { "run", "readyJump", "jumpAttack", "readyBall", "ballAttack", "die" };
    /// <summary>
    /// Cached per-state speeds that resumeAnim restores after pauseAnim sets every speed to 0.
    /// </summary>
    private float[] animSpeed = new float[animStateNames.Length];
    private string curState;
    /// <summary>
    /// While true, the ball is pinned to ballPosTrans each step instead of flying.
    /// </summary>
    private bool ball1StayAtBoss = true;
    private bool ball2StayAtBoss = true;

    void OnCollisionEnter(Collision info)
    {
        // Contact is ignored while the car is flashing, so an overlapping boss cannot take more
        // life during that time.
        if (PlayerCar.flashState)
        {
            return;
        }

        //碰撞到车辆，车辆损失生命值
        if (info.transform.name.Equals("Car"))
        {
            PlayerCar.instance.flashCar(this.lossLife);
        }
    }

    void FixedUpdate()
    {
        // Returning here freezes all motion and also stops every timer from advancing.
        if (PlayerCar.paused || GameUI.paused)
        {
            return;
        }

        Vector3 pos = Vector3.zero;
        float camz = Game.instance.camBg.position.z;
        if (curBall1 != null)
        {
            // checkHit is called every step, even while the ball is pinned or gliding, but a hit
            // only recycles the ball after both of those phases have ended.
            bool isHit = curBall1.checkHit(Game.instance.camBg.position.z);
            if (ball1StayAtBoss)
            {
                curBall1.transform.position = ballPosTrans.position;
            }
            else if (curBall1MovingX)
            {
                pos = curBall1.transform.position;
                // Lerp with 0.016 closes 1.6% of the remaining gap per step, e.g. a gap of 10
                // becomes 9.84, so the glide slows near the target and the 0.2 threshold ends it.
                pos.x = Mathf.Lerp(pos.x, curBall1TargetX, 0.016f);
                curBall1.transform.position = pos;
                if (Mathf.Abs(pos.x - curBall1TargetX) < 0.2f)
                {
                    curBall1MovingX = false;
                }
            }
            else if (isHit)
            {
                Game.instance.recycleItem(curBall1);
                curBall1 = null;
                curBall1MovingX = false;
            }
            else if (curBall1.transform.position.z > camTrans.position.z + 10f)
            {
                Game.instance.recycleItem(curBall1);
                curBall1 = null;
                curBall1MovingX = false;
            }
        }

        // Ball 2 follows the same pinned, glide, hit and out-of-range order as ball 1.
        if (curBall2 != null)
        {
            bool isHit = curBall2.checkHit(Game.instance.camBg.position.z);
            if (ball2StayAtBoss)
            {
                curBall2.transform.position = ballPosTrans.position;
            }
            else if (curBall2MovingX)
            {
                pos = curBall2.transform.position;
                pos.x = Mathf.Lerp(pos.x, curBall2TargetX, 0.016f);
                curBall2.transform.position = pos;
                if (Mathf.Abs(pos.x - curBall2TargetX) < 0.2f)
                {
                    curBall2MovingX = false;
                }
            }
            else if (isHit)
            {
                Game.instance.recycleItem(curBall2);
                curBall2 = null;
                curBall2MovingX = false;
            }
            else if (curBall2.transform.position.z > camTrans.position.z + 10f)
            {
                Game.instance.recycleItem(curBall2);
                curBall2 = null;
                curBall2MovingX = false;
            }
        }

        // The ball updates above keep running during the death animation; after 2.5 s the
        // component disables itself, notifies the car and adds one to the counter matching
        // bossType.
        if (dying)
        {
            dyingTime += Time.fixedDeltaTime;
            if (dyingTime > 2.5f)
            {
                dying = false;
                this.enabled = false;
                PlayerCar.instance.bossDie();
                if (bossType == BOSS_TYPE.BigCookie)
                {
                    GameUI.instance.addCookie(1);
                }
                else if (bossType == BOSS_TYPE.BigMouth)
                {
                    GameUI.instance.addBigMouth(1);
                }
            }
            // While dying, all movement and attack logic below is skipped.
            return;
        }

        // Moving forward at the car's speed keeps the boss level with the car; during a wind-up it
        // stops, so it falls back relative to the car.
        if (!readyAttack)
		{
			trans.Translate(Vector3.forward * Game.carSpeed * Time.fixedDeltaTime);
        }

        if (!ready)
        {
            // Drop phase: reset places the boss at y 30, and 0.5 per step reaches 0.1 after 60
            // steps while z eases toward the trailing point; landing sets ready and shakes the
            // camera for 0.2 s.
            if (trans.position.y > 0.1f)
            {
                pos = trans.position;
                pos.y -= 0.5f;
                pos.z = Mathf.Lerp(pos.z, PlayerCar.instance.trans.position.z - normalDis, 0.015f);
                trans.position = pos;

                if (pos.y <= 0.1f)
                {
                    ready = true;
                    Go.to(camTrans, 0.2f, new GoTweenConfig().shake(new Vector3(1f, 1f, 0f), GoShakeType.Position, 1).setUpdateType(GoUpdateType.FixedUpdate));
                }
            }
        }

        pos = camTrans.position;
        // The camera's z is tied to the car every step, whatever state the boss is in.
        pos.z = PlayerCar.instance.trans.position.z + PlayerCar.camDisZ;
        camTrans.position = pos;

        // isReady becomes true 3 s after reset (see the else branch); that time is counted while
        // the boss is still dropping.
        if (isReady)
        {
            if (canAttack)
            {
                if (attacking && attackType == ATTACK_TYPE.Jump)
                {
                    // Jump motion example: with jumpAcc 0.02 the steps go up 0.5, 0.52, 0.54 and
                    // so on; after jumpMaxOver they go down 0.5, 0.52 and so on until y is clamped
                    // at 0.
                    pos = trans.position;
                    pos.y += jumpDis;
                    if (pos.y < 0f)
                    {
                        pos.y = 0f;
                    }
                    else
                    {
                        // While airborne the boss also moves forward 2.85 times the vertical step,
                        // e.g. 1.425 for a step of 0.5; once it is on the ground it gets no extra
                        // z.
                        pos.z += Mathf.Abs(jumpDis) * 2.85f;
                    }
                    trans.position = pos;
                    jumpDis += jumpAcc;
                }
            }
            else
            {
                attackTime += Time.fixedDeltaTime;
                if (attackTime > attackInterval)
                {
                    // Death is checked only when the next attack would start, so the boss dies
                    // attackInterval seconds after the attackOver for its final attack.
                    if (curAttackCount >= totalAttackCount)
                    {
                        anim.Stop();
                        dying = true;
                        dyingTime = 0f;
                        playAnim(ANIM_STATE.die.ToString());
                        LocalDB.updateKilledBoss(true);

                        if (bossType == BOSS_TYPE.BigMouth)
                        {
                            SoundManager.PlaySound((int)Global.GAME_SOUND.BigMouthDie);
                        }
                        else
                        {
                            SoundManager.PlaySound((int)Global.GAME_SOUND.CookieDie);
                        }
                        return;
                    }

                    canAttack = true;
                    attackTime = 0f;
                    attacking = false;
                    jumpDis = initJumpDis;
                    // jumpMaxOver leaves jumpAcc negative, so it is made positive again before
                    // each new attack.
                    jumpAcc = Mathf.Abs(jumpAcc);
                    readyAttack = true;

                    // A roll above rate picks Ball: 55% of attacks are balls normally, and 90%
                    // while LocalDB reports no boss killed yet.
                    float rate = 0.45f;
                    if (!LocalDB.isKilledBoss())
                    {
                        rate = 0.1f;
                    }

                    if (Random.Range(0f, 1f) > rate)
                    {
                        // The body collider is off during ball attacks and on during jumps, so
                        // OnCollisionEnter can hurt the car only in a jump.
                        trans.collider.enabled = false;
                        attackType = ATTACK_TYPE.Ball;
                        playAnim(ANIM_STATE.readyBall.ToString());
                        ball1StayAtBoss = true;
                        ball2StayAtBoss = true;
                    }
                    else
                    {
                        trans.collider.enabled = true;
                        attackType = ATTACK_TYPE.Jump;
                        playAnim(ANIM_STATE.readyJump.ToString());
                    }
                }
                else
                {
                    pos = trans.position;
                    // Idle phase: z eases 1.8% of the gap per step toward the trailing point
                    // behind the car.
                    pos.z = Mathf.Lerp(pos.z, PlayerCar.instance.trans.position.z - normalDis, 0.018f);
                    trans.position = pos;

                    if (sideMoving)
                    {
                        pos = trans.position;
                        pos.x = Mathf.Lerp(pos.x, sideMovePosX, 0.02f);
                        trans.position = pos;

                        if (Mathf.Abs(pos.x - sideMovePosX) < 0.1f)
                        {
                            sideMoving = false;
                        }
                    }
                    else
                    {
                        sideMoveTime += Time.fixedDeltaTime;
                        // After each full second of standing still, a new target x is taken from
                        // the car and clamped; e.g. with scene width 20 and halfBoundW 3 the range
                        // is -7 to 7, so a car at 9 gives 7.
                        if (sideMoveTime > sideMoveInteval)
                        {
                            sideMoving = true;
                            sideMoveTime = 0f;
                            sideMovePosX = PlayerCar.instance.trans.position.x;
                            if (sideMovePosX < -PlayerCar.instance.curSceneW() * 0.5f + halfBoundW)
                            {
                                sideMovePosX = -PlayerCar.instance.curSceneW() * 0.5f + halfBoundW;
                            }
                            else if (sideMovePosX > PlayerCar.instance.curSceneW() * 0.5f - halfBoundW)
                            {
                                sideMovePosX = PlayerCar.instance.curSceneW() * 0.5f - halfBoundW;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            readyTime += Time.fixedDeltaTime;
            if (readyTime > 3f)
            {
                isReady = true;
            }
        }
    }

    /// <summary>
    /// Re-arms the boss for a new fight: caches components, places it 30 units above the car's
    /// trailing point, clears every phase flag and timer, returns leftover balls, works out the
    /// attack count and second-ball chance, and sets animation speeds. It must run before
    /// FixedUpdate, which reads the cached fields.
    /// </summary>
    public void reset()
    {
        trans = this.transform;
        Item item = trans.GetComponent<Item>();
        if (item != null)
        {
            // Any Item component on the boss object is switched off.
            item.enabled = false;
        }

        anim = trans.animation;
        playAnim(ANIM_STATE.run.ToString());

        Vector3 pos = PlayerCar.instance.trans.position;
        pos.x = 0f;
        pos.y = 30f;
        pos.z -= normalDis;
        trans.position = pos;
        pos = Vector3.zero;
        pos.y = 0f;
        trans.eulerAngles = pos;
        // Collider size is in local units, so multiplying by localScale.x gives world width;
        // halving gives the margin used for clamping.
        this.halfBoundW = trans.GetComponent<BoxCollider>().size.x * trans.localScale.x * 0.5f;
        ball1StayAtBoss = true;
        ball2StayAtBoss = true;
        readyAttack = false;
        dying = false;
        dyingTime = 0f;
        isReady = false;
        readyTime = 0f;
        attacking = false;
        // From here on, jumps use 0.02 rather than the field initializer 0.08.
        jumpAcc = 0.02f;
        jumpDis = initJumpDis;
        attackTime = 0f;
        canAttack = false;
        ready = false;
        sideMoving = false;
        sideMoveTime = 0f;
        sideMovePosX = 0f;
        curAttackCount = 0;
        //这里计算总共的攻击次数
        recycleAllBalls();
        curBall1TargetX = curBall2TargetX = 0f;
        curBall1MovingX = curBall2MovingX = false;
        moveSpeed = Game.carSpeed * Time.fixedDeltaTime * Vector3.forward;
        // Integer division: big level 0, sub level 4 gives (0+4+1)/5 = 1, so 12 attacks; big level
        // 1, sub level 0 gives 16/5 = 3, so 16 attacks.
        totalAttackCount = 10 + (((SelectLevel.curBigLevel * 15) + SelectLevel.curSubLevel + 1) / 5) * 2;
        // Before any boss kill the fight is fixed at 6 attacks, which also keeps ball2Rate at -1.
        if (!LocalDB.isKilledBoss())
        {
            totalAttackCount = 6;
        }

        ball2Rate = -1f;
        if (totalAttackCount > 10)
        {
            // The count above 10 is always even, so the halving is exact: 12 attacks gives 0.5,
            // and 16 gives 0.5 + 2*0.05 = 0.6.
            ball2Rate = 0.5f + ((totalAttackCount - 10) / 2 - 1) * 0.05f;
        }

        string runName = ANIM_STATE.run.ToString();
        for (int i = animStateNames.Length - 1; i >= 0; i--)
        {
            if (animStateNames[i].Equals(runName))
            {
                animSpeed[i] = 1.5f;
                anim[runName].speed = 1.5f;
            }
            else
            {
                animSpeed[i] = 1f;
                anim[animStateNames[i]].speed = 1f;
            }
        }

        // BigCookie winds up faster; the speeds are also stored in animSpeed so resumeAnim keeps
        // them.
        if (bossType == BOSS_TYPE.BigCookie)
        {
            anim[ANIM_STATE.readyJump.ToString()].speed = 1.8f;
            anim[ANIM_STATE.readyBall.ToString()].speed = 2f;

            animSpeed[(int)ANIM_STATE.readyJump] = 1.8f;
            animSpeed[(int)ANIM_STATE.readyBall] = 2f;
        }

        this.enabled = true;

        camTrans = Camera.main.transform;
        CommonUtil.SetActiveRecursively(this.gameObject, true);
        // The Body child is moved to the GameEffect layer, the same layer the thrown balls get.
        trans.FindChild("Body").gameObject.layer = LayerMask.NameToLayer("GameEffect");

        recycleAllBalls();
    }

    /// <summary>
    /// Ends the wind-up started in FixedUpdate. For a ball attack it returns any previous balls and
    /// takes a random bullet from Global.BOSS_BULLET; for a jump it plays the jump animation and
    /// sound. Setting attacking lets the jump motion run.
    /// </summary>
    public void readyAttackOver()
    {
        readyAttack = false;
        if (attackType == ATTACK_TYPE.Ball)
        {
            if (bossType == BOSS_TYPE.BigMouth)
            {
                SoundManager.PlaySound((int)Global.GAME_SOUND.BigMouthThrow);
            }

            if (curBall1 != null)
            {
                Game.instance.recycleItem(curBall1);
                curBall1 = null;
                curBall1MovingX = false;
            }

            if (curBall2 != null)
            {
                Game.instance.recycleItem(curBall2);
                curBall2 = null;
                curBall2MovingX = false;
            }

            playAnim(ANIM_STATE.ballAttack.ToString());
            Item ball = Game.instance.getItem(Global.BOSS_BULLET[Random.Range(0, Global.BOSS_BULLET.Length)]);
            if (ball != null)
            {
                ball.gameObject.layer = LayerMask.NameToLayer("GameEffect");
                // BigCookie keeps the ball pinned with canMove off until cookieBossThrowBall
                // releases it; BigMouth releases it at once, gliding toward the car's x at this
                // moment.
                if (bossType == BOSS_TYPE.BigCookie)
                {
                    curBall1 = ball;
                    curBall1.canMove = false;
                    curBall1MovingX = false;
                    ball1StayAtBoss = true;
                    curBall1.transform.position = ballPosTrans.position;
                }
                else
                {
                    curBall1 = ball;
                    curBall1MovingX = true;
                    curBall1TargetX = PlayerCar.instance.trans.position.x;
                    ball.reset(ballPosTrans.position, 0);
                    ball1StayAtBoss = false;
                }
            }
            else
            {
                Debug.LogError("ball 1 get null");
            }

            // The upper bound of 1.01 lets a roll pass even at ball2Rate 1; at -1 no roll passes.
            if (Random.Range(0f, 1.01f) < ball2Rate)
            {
                ball = Game.instance.getItem(Global.BOSS_BULLET[Random.Range(0, Global.BOSS_BULLET.Length)]);
                if (ball != null)
                {
                    ball.gameObject.layer = LayerMask.NameToLayer("GameEffect");
                    if (bossType == BOSS_TYPE.BigCookie)
                    {
                        curBall2 = ball;
                        curBall2.canMove = false;
                        curBall2MovingX = false;
                        ball2StayAtBoss = true;
                        curBall2.transform.position = ballPosTrans.position;
                    }
                    else
                    {
                        curBall2 = ball;
                        curBall2MovingX = true;
                        ball.reset(ballPosTrans.position, 0);
                        // setBall2PosX reads curBall1TargetX, which the BigMouth branch for ball 1
                        // has already set.
                        setBall2PosX();
                        ball2StayAtBoss = false;
                    }
                }
                else
                {
                    Debug.LogError("ball 2 get null");
                }
            }
        }
        else
        {
            playAnim(ANIM_STATE.jumpAttack.ToString());
            SoundManager.PlaySound((int)Global.GAME_SOUND.Jump);
        }
        attacking = true;

        // Progress counts the attack now in flight, e.g. with curAttackCount 2 of 12 it reports
        // 3/12 = 0.25.
        GameUI.instance.updateBossProgress((curAttackCount + 1) * 1.0f / totalAttackCount);
    }

    /// <summary>
    /// Releases the balls BigCookie has been holding at the anchor, each with a downward impulse
    /// and a glide target.
    /// </summary>
    public void cookieBossThrowBall()
    {
        SoundManager.PlaySound((int)Global.GAME_SOUND.CookieThrow);
        if (curBall1 != null)
        {
            curBall1MovingX = true;
            ball1StayAtBoss = false;
            curBall1.reset(ballPosTrans.position, 0);
            curBall1.rigidbody.AddForce(new Vector3(0f, -10f, 0f), ForceMode.Impulse);
            // Ball 1's target must be set before setBall2PosX below, which places ball 2 relative
            // to it.
            curBall1TargetX = PlayerCar.instance.trans.position.x;
        }
        else
        {
            Debug.LogError("throw ball now, ball 1 is null");
        }

        if (curBall2 != null)
        {
            curBall2MovingX = true;
            ball2StayAtBoss = false;
            curBall2.reset(ballPosTrans.position, 0);
            curBall2.rigidbody.AddForce(new Vector3(0f, -10f, 0f), ForceMode.Impulse);
            setBall2PosX();
        }
    }

    /// <summary>
    /// Picks ball 2's target x at least one ball width away from ball 1's target, inside the lane
    /// limits. Example: scene width 20 and ball width 2 give leftX -9 and rightX 9. A ball-1 target
    /// of 0 has room on both sides, so the side is random; a target of 8 leaves room only on the
    /// left, so the flag named right is set and the target comes from -9 to 6.
    /// </summary>
    private void setBall2PosX()
    {
        float width = curBall2.transform.GetComponent<BoxCollider>().size.x * curBall2.transform.localScale.x;
        float leftX = -PlayerCar.instance.curSceneW() * 0.5f + width * 0.5f;
        float rightX = PlayerCar.instance.curSceneW() * 0.5f - width * 0.5f;
        bool right = false;
        if (curBall1TargetX - width > leftX && curBall1TargetX + width < rightX)
        {
            if (Random.Range(0f, 1.01f) > 0.5f)
            {
                right = true;
            }
        }
        else if (curBall1TargetX - width > leftX)
        {
            right = true;
        }

        // When the flag named right is set, the range runs from leftX to one width below ball 1's
        // target; otherwise it runs from one width above ball 1's target to rightX.
        if (right)
        {
            curBall2TargetX = Random.Range(leftX, curBall1TargetX - width);
        }
        else
        {
            curBall2TargetX = Random.Range(curBall1TargetX + width, rightX);
        }
    }

    /// <summary>
    /// Ends the current attack: clearing canAttack restarts the idle timer in FixedUpdate, so
    /// without this call the boss never starts another attack and never dies.
    /// </summary>
    public void attackOver()
    {
        canAttack = false;
        attacking = false;

        Vector3 pos = trans.position;
        if (attackType == ATTACK_TYPE.Jump)
        {
            // A jump ends with the boss snapped back to the ground.
            pos.y = 0f;
        }
        trans.position = pos;

        playAnim(ANIM_STATE.run.ToString());
        curAttackCount++;

        // A side move in progress is retargeted to the car's current x, using the same clamp as
        // FixedUpdate.
        if (sideMoving)
        {
            sideMovePosX = PlayerCar.instance.trans.position.x;
            if (sideMovePosX < -PlayerCar.instance.curSceneW() * 0.5f + halfBoundW)
            {
                sideMovePosX = -PlayerCar.instance.curSceneW() * 0.5f + halfBoundW;
            }
            else if (sideMovePosX > PlayerCar.instance.curSceneW() * 0.5f - halfBoundW)
            {
                sideMovePosX = PlayerCar.instance.curSceneW() * 0.5f - halfBoundW;
            }
        }

        // About 40% of attacks are followed by showTalk through IceTimer.
        if (Random.Range(0f, 1f) < 0.4f)
        {
            IceTimer.Start(0.5f, 1,
                null,
                () =>
                {
                    showTalk();
                },
                true);
        }
    }

    /// <summary>
    /// Turns the jump downward: the next step moves down by initJumpDis, and the negated jumpAcc
    /// makes each later step larger.
    /// </summary>
    public void jumpMaxOver()
    {
        jumpDis = -initJumpDis;
        jumpAcc *= -1f;
    }

    /// <summary>
    /// Returns both balls to the pool and clears their references and glide flags.
    /// </summary>
    public void recycleAllBalls()
    {
        if (curBall1 != null)
        {
            Game.instance.recycleItem(curBall1);
        }

        if (curBall2 != null)
        {
            Game.instance.recycleItem(curBall2);
        }

        curBall1MovingX = curBall2MovingX = false;
        curBall1 = curBall2 = null;
    }

    private void playAnim(string stateName)
    {
        // curState records the last state name played.
        curState = stateName;
        anim.Play(stateName);
    }

    public void pauseAnim()
    {
        // Setting every state's speed to 0 freezes the animations; resumeAnim restores the speeds
        // from animSpeed.
        for (int i = animStateNames.Length - 1; i >= 0; i--)
        {
            anim[animStateNames[i]].speed = 0f;
        }
    }

    public void resumeAnim()
    {
        for (int i = animStateNames.Length - 1; i >= 0; i--)
        {
            anim[animStateNames[i]].speed = animSpeed[i];
        }
    }

    private void showTalk()
    {
        // Chooses the LeftTalk or RightTalk child with even odds as the anchor for the speech
        // bubble, then plays the speak sound for the boss type.
        Transform target = null;
        bool left = false;
        if (Random.Range(0f, 1f) < 0.5f)
        {
            left = true;
            target = trans.FindChild("LeftTalk");
        }
        else
        {
            left = false;
            target = trans.FindChild("RightTalk");
        }
        GameUI.instance.showTalk(left, target);

        if (bossType == BOSS_TYPE.BigMouth)
        {
            SoundManager.PlaySound((int)Global.GAME_SOUND.BigMouthSpeak);
        }
        else
        {
            SoundManager.PlaySound((int)Global.GAME_SOUND.CookieSpeak);
        }
    }
}
