/*
 * Shows the level-complete result panel. Show scores the finished run, awards stars and gold, and
 * stores the best score, car unlocks and next level in LocalDB before saving; FrameDlg's opening
 * animation then calls frameComplete. frameComplete fills the three task rows and pops the numbers
 * panel, after which FixedUpdate rolls the total score up and hands off to showStar. showStar
 * reveals the earned stars one at a time through tween callbacks. It ends either in the star jump
 * that opens the slot screen (all three stars) or in the sliding buttons. OnClick then routes
 * Menu, Restart or Next, using the next level worked out in Show.
 */
using UnityEngine;
using NorvaDex.Utils;
using Prime31;
using NorvaDex.Patterns;


public class CompleteDlg : FrameDlg
{    
    public GameObject CompleteEffect;

    private UILabel totalLabel;    
    private UILabel highLabel;
    private UILabel goldNumLabel;
    private Transform star1;
    private Transform star2;
    private Transform star3;

    /// <summary>
    /// Level that Next leads to, worked out at the end of Show; it equals the current level when
    /// the last level was cleared.
    /// </summary>
    private int nextBigLevel;
    private int nextSubLevel;
   
    private Vector3 menuOriginPos = Vector3.zero;
    private Vector3 restartOriginPos = Vector3.zero;    
    private Vector3 nextOriginPos = Vector3.zero;
    /// <summary>
    /// Where the jumping star copies fly to: the middle star's x and z, with y forced to -100.
    /// </summary>
    private Vector3 starJumpPos = Vector3.zero;
    private Vector3 numsOriginScale = Vector3.one;
    private UISpriteAnimation bigLevel;
    private AnimNum subLevel;

    private int total;
    /// <summary>
    /// Amount added to the displayed total on each FixedUpdate step. It is set to half the total
    /// per second, so the roll takes about two seconds whatever the total.
    /// </summary>
    private float totalDis;
    /// <summary>
    /// Value currently shown while rolling; it is cast to int for the label.
    /// </summary>
    private float totalEnd;   
    
    private int starCount;
    private Camera effectCamera;

    private Transform menuBtn;
    private Transform restartBtn;
    private Transform nextBtn;
   
    private bool canRollNum = false;
            
    private string clickedBtnName;

    private Transform nums;
    /// <summary>
    /// One flag per task slot: 1 when that task earned a star, 0 otherwise. Each Show rebuilds it.
    /// </summary>
    private int[] starId;
    private Transform[] stars;
    /// <summary>
    /// Star currently spinning in FixedUpdate, or null.
    /// </summary>
    private Transform rotateStar;
    private float[] taskNumPosX;
    private Vector3 rotateDis = new Vector3(0, 0, 8);
    /// <summary>
    /// Index of the slot showStar is handling; -1 before the reveal starts, so the first increment
    /// lands on slot 0.
    /// </summary>
    private int curStarId = -1;
    /// <summary>
    /// Counts the earned stars revealed so far and picks the Star1, Star2 or Star3 sound by reveal
    /// order rather than by slot.
    /// </summary>
    private int starSound = -1;

    /// <summary>
    /// Runs only while the behaviour is enabled, which frameComplete switches on. While rolling,
    /// the total climbs by totalDis per step; once it reaches or passes total, the exact total is
    /// shown and the star reveal starts with fresh counters. Example: total 20000 with a
    /// fixedDeltaTime of 0.02 gives totalDis 200, so the roll takes 100 steps.
    /// </summary>
    void FixedUpdate()
    {
        if (canRollNum)
        {
            if (total > totalEnd)
            {
                totalEnd += totalDis;
                totalLabel.text = ((int)totalEnd).ToString();                
            }
            else
            {
                totalLabel.text = total.ToString();
                canRollNum = false;

                curStarId = -1;
                starSound = -1;
                showStar();
            }
        }
        // Spins 8 degrees per step until the star's fade tween clears rotateStar.
        if (rotateStar != null)
        {
            rotateStar.localEulerAngles += rotateDis;
        }
    }

    /// <summary>
    /// realShow false skips FrameDlg's opening animation, so frameComplete and the score roll don't
    /// run, yet the scoring, rewards and saving below still happen.
    /// </summary>
    public void Show(bool realShow)
    {
        //if it has shown do nothing
        if (CommonUtil.GetActive(this.gameObject))
        {
            return;
        }

        if (Game.instance != null)
        {
            Game.instance.pause(true);
        }
        GameUI.instance.endProgress(true);

        // Camera that renders the completion effect; a depth of 50 draws it after cameras with
        // lower depth.
        if (effectCamera == null)
        {
            effectCamera = CompleteEffect.transform.parent.GetComponent<Camera>();
        }
        SoundManager.PlaySound((int)Global.GAME_SOUND.GameComplete);
        effectCamera.depth = 50;

        if (realShow)
        {
            base.Show();
        }

        // First call only: looks up and caches the child widgets, with totalLabel serving as the
        // already-cached marker.
        if (totalLabel == null)
        {
            if (content == null)
            {
                content = transform.Find("Content");
            }

            Transform t = content.Find("Nums");
            nums = t;
            numsOriginScale = nums.localScale;
            goldNumLabel = t.Find("GoldNum").GetComponent<UILabel>();
            totalLabel = t.Find("TotalScore").GetComponent<UILabel>();
            highLabel = t.Find("HighScore").GetComponent<UILabel>();
            t = content.Find("Star");
            stars = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                stars[i] = t.Find("Star" + i);
            }
            t = content.Find("Title");
            bigLevel = t.Find("BigLevel").GetComponent<UISpriteAnimation>();
            bigLevel.RebuildSpriteList();
            bigLevel.gotoAndStop(0);
            subLevel = t.Find("SubLevel").GetComponent<AnimNum>();

            menuBtn = content.Find("Menu");
            menuOriginPos = menuBtn.localPosition;

            restartBtn = content.Find("Restart");
            restartOriginPos = restartBtn.localPosition;

            nextBtn = content.Find("Next");
            nextOriginPos = nextBtn.localPosition;

            // Copy of the middle star's position with y moved; jumpStar uses it as its target.
            starJumpPos = stars[1].localPosition;
            starJumpPos.y = -100;

            CommonUtil.SetActiveSelf(CompleteEffect, true);
        }

        // The title shows the big level as a sprite frame and the sub level as a 1-based number.
        bigLevel.gotoAndStop(SelectLevel.curBigLevel);
        subLevel.setNum(SelectLevel.curSubLevel + 1);

        canRollNum = false;
        curStarId = -1;
        starSound = -1;

        int curBigLevel = SelectLevel.curBigLevel;
        int curSubLevel = SelectLevel.curSubLevel;
        // Big level 2, sub level 14 is the last level, since the next-level step below stops
        // there; clearing it shows an alert.
        if (curBigLevel == 2 && curSubLevel == 14)
        {
            TaltetixFacade.Instance.ShowAlertDialog(Global.clearanceTitle, Global.clearanceTitle +Global.clearanceContent, Global.aboutBtn, string.Empty, string.Empty, true);
        }
        
        // Each of the three task slots earns one star when its condition holds. Distance always
        // passes, and time passes when the whole-second game time is at or below the target. Life
        // needs at least 3 regardless of the target, and an unrecognised task id earns nothing.
        starCount = 0;
        starId = new int[3];
        int taskId = 0;
        bool canNum=false;
        for (int i = 0; i < 3; i++)
        {
            canNum = false;
            taskId = Game.taskIds[i];
            switch (taskId)
            {                
                case 0:
                    //sugar
                    if (GameUI.curSugar >= Game.taskNums[i])
                    {
                        canNum = true;                        
                    }
                    break;
                case 1:
                    //distance
                    canNum = true;                    
                    break;
                case 2:
                    //hit cookie
                    if (GameUI.cookieNum >= Game.taskNums[i])
                    {
                        canNum = true;                        
                    }
                    break;
                case 3:
                    //hit cup
                    if (GameUI.cupNum >= Game.taskNums[i])
                    {
                        canNum = true;                        
                    }
                    break;
                case 4:
                    //time
                    if ((int)GameUI.gameTime <= Game.taskNums[i])
                    {
                        canNum = true;                        
                    }
                    break;               
                case 5:
                    //life
                    if (GameUI.life >= 3)
                    {
                        canNum = true;                        
                    }
                    break;
                case 6:
                    if (GameUI.bigMouth >= Game.taskNums[i])
                    {
                        canNum = true;                        
                    }
                    break;
            }
            if (canNum)
            {
                starCount++;
                starId[i] = 1;
            }
        }
        // Gold grows with the star count and with the level's running index bigLevel*15+subLevel.
        // Example: 2 stars on big level 1, sub level 4 gives index 19 and 100 + 19*20 = 480.
        int gold = 0;
        switch (starCount)
        {
            case 0:
                gold = 40 + (curBigLevel * 15 + curSubLevel) * 10;
                break;
            case 1:
                gold = 80 + (curBigLevel * 15 + curSubLevel) * 15;
                break;
            case 2:
                gold = 100 + (curBigLevel * 15 + curSubLevel) * 20;
                break;
            case 3:
                gold = 150 + (curBigLevel * 15 + curSubLevel) * 30;
                break;            
        }
        // Car index or second skill 1 gives a 1.2 multiplier, otherwise 4 gives 1.4, rounded up;
        // the first check wins when both apply.
        if (LocalDB.curCarIdx == 1 || PlayerCar.secondSkillId == 1)
        {
            gold = (int)Mathf.Ceil(gold * 1.2f);
        }        
        else if (LocalDB.curCarIdx == 4 || PlayerCar.secondSkillId == 4)
        {
            gold = (int)Mathf.Ceil(gold * 1.4f);
        }
        goldNumLabel.text = gold.ToString();
        LocalDB.updateGold(gold);
        // Stores the star count when it matches or beats the saved count, so saved stars never
        // drop.
        if (starCount >= LocalDB.levelStars[curBigLevel, curSubLevel])
        {
            LocalDB.updateStar(curBigLevel, curSubLevel, starCount);
        }

        int carStarGap = 0;
        // Walks the car requirement table from last to first. The requirement and
        // LocalDB.totalStar get the same constant added, and only entries whose shifted
        // requirement is positive are checked. A car is unlocked once the shifted total reaches
        // its requirement.
        for (int i = Global.CAR_NEED_STAR.Length - 1; i >= 0; i--)
        {
            carStarGap = Global.CAR_NEED_STAR[i] - (-9476892);
            if (carStarGap > 0)
            {
                if (LocalDB.totalStar - (-9476892) >= carStarGap)
                {
                    LocalDB.updateCarUnlocked(i, true);
                }
            }
        }

        // The roll starts from zero; each star adds 10000 and each sugar 100 to the run score.
        // Example: score 5230, 12 sugar and 2 stars give 5230 + 1200 + 20000 = 26430.
        totalEnd = 0;
        totalLabel.text = "0";
        total = GameUI.score + GameUI.curSugar * 100 + starCount * 10000;
        totalDis = total * Time.fixedDeltaTime * 0.5f;

        // The high score label shows the new total when it beats the stored one, and that total is
        // then saved.
        int highScore = LocalDB.levelScore[curBigLevel, curSubLevel];
        if (total > highScore)
        {
            highScore = total;
            LocalDB.updateScore(curBigLevel, curSubLevel, highScore);
        }
        highLabel.text = highScore.ToString();
        // Works out the next level: the sub level wraps after 15 into the next big level. Example:
        // 0,14 becomes 1,0, while 2,14 steps to big level 3 and is pulled back to 2,14, so next
        // equals current.
        curSubLevel++;
        if (curSubLevel >= 15)
        {
            curBigLevel++;
            if (curBigLevel >= 3)
            {
                curBigLevel--;
                curSubLevel--;
            }
            else
            {
                curSubLevel = 0;
            }
        }
        nextBigLevel = curBigLevel;
        nextSubLevel = curSubLevel;

        // Raises the saved furthest level. A higher big level sets both values; the same big level
        // raises the sub level only when that scene is unlocked.
        if (curBigLevel > LocalDB.maxBigLevel)
        {
            LocalDB.updateMaxBigLevel(curBigLevel);
            LocalDB.updateMaxSubLevel(curSubLevel);
        }
        else if (curBigLevel == LocalDB.maxBigLevel)
        {
            if (LocalDB.sceneUnlocked[curBigLevel] && curSubLevel > LocalDB.maxSubLevel)
            {
                LocalDB.updateMaxSubLevel(curSubLevel);
            }
        }
                
        // All the LocalDB changes above are written in one save.
        LocalDB.save();
    }

   
   
    /// <summary>
    /// Advances curStarId and recurses, through tween callbacks or directly, so the stars appear
    /// one after another. An earned star plays the next star sound and fades from 0.5 alpha to 1 in
    /// 0.25 s while spinning. It also shrinks from ten times its scale back to normal in 0.35 s,
    /// and that scale tween's completion moves on to the next slot. Unearned slots are skipped at
    /// once.
    /// </summary>
    private void showStar()
    {
        curStarId++;
        // All three slots are done: spinning stops, then three stars go to the star jump and fewer
        // go to the buttons.
        if (curStarId >= stars.Length)
        {
            rotateStar = null;
            if (starCount >= 3)
            {
                jumpStar();
            }
            else
            {
                showBtns();
            }
            return;
        }
        if (starId[curStarId] > 0)
        {
            starSound++;
            if (starSound == 0)
            {
                SoundManager.PlaySound((int)Global.GAME_SOUND.Star1);
            }
            else if (starSound == 1)
            {
                SoundManager.PlaySound((int)Global.GAME_SOUND.Star2);
            }
            else if (starSound == 2)
            {
                SoundManager.PlaySound((int)Global.GAME_SOUND.Star3);
            }
            Transform star = stars[curStarId];            
            CommonUtil.SetActiveSelf(star.gameObject, true);

            rotateStar = star;
            UISprite sp = star.GetComponent<UISprite>();
            sp.alpha = 0.5f;

            // Ends the spin and resets the rotation when the fade finishes, before the scale tween
            // completes.
            Go.to(sp, 0.25f, new GoTweenConfig().floatProp("alpha", 1)).setOnCompleteHandler(delegate(AbstractGoTween obj)
            {
                rotateStar.localEulerAngles = Vector3.zero;
                rotateStar = null;
            });

            Vector3 targetScale = star.localScale;
            star.localScale = targetScale * 10;
            star.scaleTo(0.35f, targetScale).setOnCompleteHandler(delegate(AbstractGoTween obj)
            {
                showStar();
            });
            
        }
        else
        {
            showStar();
        }
    }

   
    /// <summary>
    /// Ignored while the slot screen is up. The button is identified by the name of the object the
    /// UI camera last hit.
    /// </summary>
    public void OnClick()
    {
        if (SlotDlg.isShow)
        {
            return;
        }
        SoundManager.PlaySound((int)Global.GAME_SOUND.Click);

        string name=UICamera.lastHit.transform.name;
        clickedBtnName = name;
        switch (name)
        {
            case "Menu":
                Hide();
                Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
                break;
            case "Restart":
                Hide();
                // Restart replays the current level, passing the big level as "lv" followed by its
                // index.
                LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
                Facade.Instance.SendNotification(Notifications.ENTER_GAME, "lv"+SelectLevel.curBigLevel);
                break;
            case "Next":                
                Hide();
                // Next equal to current means the last level was cleared, so it falls back to
                // level select.
                if (SelectLevel.curSubLevel == nextSubLevel && SelectLevel.curBigLevel == nextBigLevel)
                {
                    Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
                }
                else
                {
                    // Moves the selection forward before routing. An unlocked scene goes through
                    // the shop; a locked one goes back to level select.
                    SelectLevel.curBigLevel = nextBigLevel;
                    SelectLevel.curSubLevel = nextSubLevel;
                    if (LocalDB.sceneUnlocked[nextBigLevel])
                    {
                        LevelItem.clickedItemName = nextBigLevel + "_" + nextSubLevel;
                        Facade.Instance.SendNotification(Notifications.SHOW_SHOP, false);
                    }
                    else
                    {
                        Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
                    }
                }
                break;
        }        
    }

    /// <summary>
    /// The game is resumed only when the dialog was showing, this isn't the first hide, and
    /// Game.camComplete is set. The completion effect is switched off every time.
    /// </summary>
    public override void Hide()
    {
        //if it isn't shown, do nothing
        if (CommonUtil.GetActive(this.gameObject) && !firstHide)
        {
            if (Game.instance != null && Game.camComplete)
            {
                Game.instance.resume(true);
            }
        }
        base.Hide();        
        CommonUtil.SetActiveRecursively(CompleteEffect, false);
    }

    /// <summary>
    /// The buttons start 150 units below their stored spots and slide up. The shorter duration for
    /// Next makes it land first, then Restart, then Menu.
    /// </summary>
    public void showBtns()
    {
        //menu
        Vector3 btnPos = menuOriginPos;
        btnPos.y += -150;
        menuBtn.localPosition = btnPos;
        //restart        
        btnPos = restartOriginPos;
        btnPos.y += -150;
        restartBtn.localPosition = btnPos;
        //next        
        btnPos = nextOriginPos;
        btnPos.y += -150;
        nextBtn.localPosition = btnPos;
        CommonUtil.SetActiveSelf(menuBtn.gameObject, true);
        CommonUtil.SetActiveSelf(restartBtn.gameObject, true);
        CommonUtil.SetActiveSelf(nextBtn.gameObject, true);
        nextBtn.localPositionTo(0.30f, nextOriginPos);
        restartBtn.localPositionTo(0.45f, restartOriginPos);
        menuBtn.localPositionTo(0.60f, menuOriginPos);

    }

    /// <summary>
    /// Clones every earned star at its slot and sends the clones to starJumpPos over 0.4 s. The
    /// first clone then grows to four times star 0's scale over 0.4 s, hides and sends SHOW_SLOT;
    /// the other clones just hide on arrival. With no earned stars, SHOW_SLOT is sent at once.
    /// </summary>
    private void jumpStar()
    {
        if (starCount > 0)
        {
            Transform curStar = null;
            bool hasJump = false;
            for (int i = 0; i < 3; i++)
            {
                if (starId[i] > 0)
                {
                    curStar = stars[i];
                    Transform jumpStar = (Transform)Instantiate(curStar);
                    jumpStar.parent = curStar.parent;
                    jumpStar.localScale = curStar.localScale;
                    jumpStar.localPosition = curStar.localPosition;
                    CommonUtil.SetActiveSelf(jumpStar.gameObject, true);
                    if (!hasJump)
                    {
                        hasJump = true;
                        jumpStar.localPositionTo(0.4f, starJumpPos).setOnCompleteHandler(delegate(AbstractGoTween obj)
                        {
                            jumpStar.scaleTo(0.4f, stars[0].localScale * 4).setOnCompleteHandler(delegate(AbstractGoTween obj2)
                            {
                                CommonUtil.SetActiveSelf(jumpStar.gameObject, false);
                                Facade.Instance.SendNotification(Notifications.SHOW_SLOT, true);
                            });
                        });
                    }
                    else
                    {
                        jumpStar.localPositionTo(0.4f, starJumpPos).setOnCompleteHandler(delegate(AbstractGoTween obj)
                        {
                            CommonUtil.SetActiveSelf(jumpStar.gameObject, false);
                        });
                    } 
                }
            }
        }
        else
        {
            Facade.Instance.SendNotification(Notifications.SHOW_SLOT, true);
        }
    }

    /// <summary>
    /// Called by FrameDlg once the background has opened. Hides the buttons until showBtns, sets up
    /// the three task rows from Game.taskIds and Game.taskNums, hides the stars, then pops the
    /// numbers panel.
    /// </summary>
    protected override void frameComplete()
    {        
        CommonUtil.SetActiveSelf(menuBtn.gameObject, false);
        CommonUtil.SetActiveSelf(restartBtn.gameObject, false);
        CommonUtil.SetActiveSelf(nextBtn.gameObject, false);

        bool calcTaskX = false;
        // The original x of each row's number is recorded only on the first call.
        if (taskNumPosX == null)
        {
            //calc posx
            calcTaskX = true;
            taskNumPosX = new float[3];
        }

        Transform taskRoot = content.Find("Detail");
        Transform taskItem = null;
        UILabel taskLabel = null;
        UISpriteAnimation icon;
        Transform taskNum;
        int taskId;
        for (int i = 0; i < 3; i++)
        {
            taskId = Game.taskIds[i]; ;
            taskItem = taskRoot.Find("Detail" + i);
            icon= taskItem.Find("Icon").GetComponent<UISpriteAnimation>();
            icon.RebuildSpriteList();
            icon.gotoAndStop(taskId);
            taskNum = taskItem.Find("Num");
            if (calcTaskX)
            {
                taskNumPosX[i] = taskNum.localPosition.x;
            }
            // Distance and life tasks show no number, time tasks show mm:ss, and the others show
            // the target count.
            if (taskId == 1 || taskId == 5)
            {
                //no number
                CommonUtil.SetActiveSelf(taskNum.gameObject, false);
                CommonUtil.SetActiveSelf(taskItem.Find("Time").gameObject, false);
            }
            else if (taskId == 4)
            {
                //time task                
                CommonUtil.SetActiveSelf(taskNum.gameObject, false);                
                taskLabel = taskItem.Find("Time").GetComponent<UILabel>();
                CommonUtil.SetActiveSelf(taskLabel.gameObject, true);
                // Example: 75 gives 1 and 15, shown as 01:15; 5 gives 00:05; 600 gives 10:00.
                int min = Game.taskNums[i] / 60;
                int sec = Game.taskNums[i] % 60;
                string secStr = sec.ToString();
                if (sec < 10)
                {
                    secStr = "0" + secStr;
                }
                if (min > 0)
                {
                    if (min < 10)
                    {
                        taskLabel.text = "0" + min.ToString() + ":" + secStr;
                    }
                    else
                    {
                        taskLabel.text = min.ToString() + ":" + secStr;
                    }
                }
                else
                {
                    taskLabel.text = "00:" + secStr;
                }
            }
            else
            {
                taskLabel = taskNum.GetComponent<UILabel>();
                CommonUtil.SetActiveSelf(taskLabel.gameObject, true);
                taskLabel.text = Game.taskNums[i].ToString();
                CommonUtil.SetActiveSelf(taskItem.Find("Time").gameObject, false);
            }
            CommonUtil.SetActiveSelf(stars[i].gameObject, false);
        }
                
        // Pop sequence: from 0.1 scale to a stretch of 1.1 wide and 1.8 tall in 0.1 s, then to 1.2
        // by 1.3 in 0.08 s, then back to the original in 0.08 s.
        Vector3 scale = numsOriginScale * 0.1f;
        nums.localScale = scale;

        scale = numsOriginScale;
        scale.y *= 1.8f;
        scale.x *= 1.1f;
        nums.scaleTo(0.1f, scale).setOnCompleteHandler(delegate(AbstractGoTween obj)
        {            
            scale = numsOriginScale;
            scale.y *= 1.3f;
            scale.x *= 1.2f;
            nums.scaleTo(0.08f, scale).setOnCompleteHandler(delegate(AbstractGoTween obj2)
            {
                nums.scaleTo(0.08f, numsOriginScale).setOnCompleteHandler(delegate(AbstractGoTween obj3)
                {
                    //start rolling number
                    this.enabled = true;
                    // Enabling the behaviour lets FixedUpdate run; the roll then starts and the
                    // completion effect is shown.
                    canRollNum = true;
                    CommonUtil.SetActiveRecursively(CompleteEffect, true);
                });
            });
        });
    }
}
