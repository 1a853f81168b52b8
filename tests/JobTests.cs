/*
 * Drives the built scene through the static frame loop in fixed steps, then checks sprites,
 * positions, texts, slot listings and the logged sounds against expected values. Start builds a
 * scene and steps one frame. Run advances a rounded number of frames. Sounds turns the static play
 * log into offsets from a time taken just before the action. Tests that check sounds or timing
 * read Time.time before calling the scene, so all expected times count from that call.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's frame loop and sound log are static, as Unity's are: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, through the example's scene, then the rules the jobs rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Builds the scene and steps one frame, so the first frame's updates have run before a test
    /// reads anything; the HP bar test reads text straight after this.
    /// </summary>
    static Scene Start()
    {
        Scene scene = Scene.Build();
        FrameLoop.Step(Scene.FrameTime);
        return scene;
    }

    static void Run(float seconds)
    {
        // Rounding the quotient keeps a duration that should divide evenly from losing a frame
        // when the float division lands just below a whole number.
        for (int frame = 0; frame < Math.Round(seconds / Scene.FrameTime); frame++)
        {
            FrameLoop.Step(Scene.FrameTime);
        }
    }

    /// <summary>
    /// Clips played since the given time, as "time clip on source".
    /// </summary>
    static string[] Sounds(float since)
    {
        // Every entry in the log is listed, with its time offset by since and given two decimals.
        // A clip played 0.8 s after the click reads "0.80 shoot on player audio".
        return AudioSource.played.Select(p => (p.time - since).ToString("0.00") + " " + p.clip.name + " on " + p.source.name).ToArray();
    }

    // 1. HP bars
    [Fact]
    public void HpBarsShowHpOverMaxAtStart()
    {
        Scene scene = Start();
        // HP 30 of max 120 gives 0.25, shown as 25.00% in the text and as 0.25 on the bar.
        Assert.Equal("30  /  120   (25.00%)", scene.player.hpStat.text);
        Assert.Equal(0.25f, scene.playerBar.value);
        Assert.Equal("80  /  100   (80.00%)", scene.enemy.hpStat.text);
        Assert.Equal(0.8f, scene.enemyBar.value);
    }

    // 2. Player's arrow attack
    [Fact]
    public void ShootLungesShootsTheArrowAndHurtsTheEnemy()
    {
        Scene scene = Start();
        Vector3 home = scene.player.transform.position;
        Vector3 enemyHome = scene.enemy.transform.position;
        // The hit later shows 50 / 100, the value set here, not 80 minus some damage.
        scene.enemy.GetComponent<PS>().HP = 50; // changed elsewhere in the game
        float click = Time.time;
        scene.player.ShootArrow();

        // At 0.68 s the player has moved but still shows the idle sprite; by 0.72 s it shows the
        // attack sprite.
        Run(0.68f);
        Assert.NotEqual(home, scene.player.transform.position);
        Assert.Equal(scene.player.idleS, scene.player.idleImage.sprite);
        Run(0.04f);
        Assert.Equal(scene.player.attackS, scene.player.idleImage.sprite);
        Run(0.5f);
        // At 1.22 s the log holds the shot at 0.80 s and the hit at 1.20 s, and the arrow is in
        // flight between x 400 and 1000.
        Assert.Equal(new[] { "0.80 shoot on player audio", "1.20 arrow_hit on player audio" }, Sounds(click));
        Assert.True(scene.player.arrowImage.gameObject.activeSelf);
        Assert.InRange(scene.player.arrowImage.transform.position.x, 400f, 1000f);

        Run(1.06f); // 2.26 s: the arrow's 1 s flight is over
        Assert.False(scene.player.arrowImage.gameObject.activeSelf);
        // Once hidden, the arrow sits at the end panel's position.
        Assert.Equal(scene.player.endPanel.position, scene.player.arrowImage.transform.position);
        Assert.NotEqual(enemyHome, scene.enemy.transform.position);
        Assert.Equal(scene.enemy.GetComponent<PanelShake>().hurt, scene.enemy.idleImage.sprite);
        Assert.Equal("50  /  100   (50.00%)", scene.enemy.hpStat.text);
        Assert.Equal(scene.player.idleS, scene.player.idleImage.sprite);

        // The player is home by 2.60 s, and the enemy is home and idle again by 3.90 s.
        Run(0.34f);
        Assert.Equal(home, scene.player.transform.position);
        Run(1.3f);
        Assert.Equal(enemyHome, scene.enemy.transform.position);
        Assert.Equal(scene.enemy.idleS, scene.enemy.idleImage.sprite);
    }

    // 3. Enemy's bite
    [Fact]
    public void BiteLungesThenHurtsThePlayerWithOneOfFiveHitClips()
    {
        Scene scene = Start();
        EnemyHP enemy = scene.enemy;
        Vector3 enemyHome = enemy.transform.position;
        float click = Time.time;
        enemy.AttackPlayer();

        // At 0.58 s the enemy has lunged and its attack sound has played at 0.20 s, but the bite
        // image is not yet shown.
        Run(0.58f);
        Assert.NotEqual(enemyHome, enemy.transform.position);
        Assert.Equal(new[] { "0.20 enemy_attack on enemy attack audio" }, Sounds(click));
        Assert.False(enemy.biteImage.activeSelf);
        Run(0.04f);
        // The hit clip is picked from five, so the test accepts any of them and takes the chosen
        // one from the source to check the log's second entry at 0.60 s.
        Assert.Contains(enemy.AaudioSource.clip, new[] { enemy.hClip1, enemy.hClip2, enemy.hClip3, enemy.hClip4, enemy.hClip5 });
        Assert.Equal("0.60 " + enemy.AaudioSource.clip.name + " on enemy hit audio", Sounds(click)[1]);
        Assert.Equal(scene.player.GetComponent<PanelShake>().hurt, scene.player.idleImage.sprite);
        Assert.True(enemy.biteImage.activeSelf);
        Run(1f);
        Assert.False(enemy.biteImage.activeSelf);
    }

    // 4. Player's hit flicker
    [Fact]
    public void FlickerFlipsHitSpritesUntilIdleAndShootStopsIt()
    {
        Scene scene = Start();
        PlayerImage image = scene.player.GetComponent<PlayerImage>();
        image.StartChangingSprite();
        Sprite[] seen = new Sprite[5];
        // Sampling every 0.3 s gives the two hit sprites in turn, then idle by 1.2 s.
        for (int i = 0; i < 5; i++)
        {
            seen[i] = image.idle.sprite;
            Run(0.3f);
        }
        Assert.Equal(new[] { image.hsprite1, image.hsprite2, image.hsprite1, image.hsprite2, image.idleS }, seen);

        // This restarts the flicker. A shot 0.1 s later puts the idle sprite back at once, and it
        // stays idle 0.5 s on.
        image.StartChangingSprite();
        Run(0.1f);
        scene.player.ShootArrow();
        Assert.Equal(image.idleS, image.idle.sprite);
        Run(0.5f);
        Assert.Equal(image.idleS, image.idle.sprite);
    }

    // 5. Click sound
    [Fact]
    public void ClickPlaysTheFirstClipOnce()
    {
        Scene scene = Start();
        float click = Time.time;
        scene.setSound.Sound();
        Run(1f);
        // Within a second of the click, only one hammer is logged.
        Assert.Equal(new[] { "0.00 hammer on sound" }, Sounds(click));
    }

    // 6. Reinforce sound and joke
    [Theory]
    [InlineData(0f, "reinforce_success")]
    [InlineData(1f, "reinforce_fail")]
    public void ReinforcePlaysThreeHammersThenTheJokeOrSuccess(float chance, string last)
    {
        Scene scene = Start();
        SetSound sound = scene.setSound;
        // Chance 0 ends in the success clip and chance 1 ends in the fail clip with the joke, so
        // the two cases fix the random branch both ways.
        sound.alternateChance = chance;
        float click = Time.time;
        sound.ReinforceSound();

        Run(1.9f);
        // The hammers sound 0.6 s apart, and the last clip comes at 1.80 s.
        Assert.Equal(new[] { "0.00 hammer on sound", "0.60 hammer on sound", "1.20 hammer on sound", "1.80 " + last + " on sound" }, Sounds(click));
        bool joke = chance == 1f;
        Assert.Equal(joke, sound.EEP.activeSelf);
        Assert.Equal(!joke, sound.DialogObject.activeSelf);
        if (joke)
        {
            Assert.False(sound.confirmButton.interactable);
            // At 1.9 s only the first six characters are typed and confirm is disabled. After 0.3
            // s more, the full line shows and confirm is enabled.
            Assert.Equal("어이쿠! 손이 미끄러졌네.".Substring(0, 6), sound.EEggD.text);
            Run(0.3f);
            Assert.Equal("어이쿠! 손이 미끄러졌네.", sound.EEggD.text);
            Assert.True(sound.confirmButton.interactable);
        }
    }

    // 7. Merge stacks
    [Fact]
    public void CleanMergesSplitResourceStacksAndKeepsOtherItems()
    {
        Scene scene = Start();
        scene.invenCheck.InvenCleaning();
        // After cleaning, ore and leather sit in single stacks of 12 and 6, while the two gems
        // keep separate slots.
        Assert.Equal(" [0] 철광석 x12 [1] 가죽 x6 [2] 보석 x1 [3] 검 +1 x1 [4] 보석 x1", Example.Slots(scene.inventory));
    }

    // 8. Recipe window
    [Fact]
    public void RecipeWindowShowsTheChosenStepsRowsAndResult()
    {
        Scene scene = Start();
        ShowRecipe recipe = scene.showRecipe;
        recipe.OnClickShowRecipe();
        Assert.True(recipe.showRecipe.activeSelf);
        // Each row lists its panel number, its y offset falling by 70, the icon, the name and
        // (have/need).
        Assert.Equal("\n    Panel 1 y=0: [icon_ore] 철광석 (12/4)\n    Panel 2 y=-70: [icon_leather] 가죽 (6/2)", Example.Rows(recipe.parentTransform));

        recipe.helmet.onClick.Invoke();
        recipe.r3.onClick.Invoke();
        // One frame runs after the clicks so the rebuilt rows are in place. The first row is the
        // previous tier at 0/1, and the gem count 2 comes from two one-gem slots.
        Run(0.02f);
        Assert.Equal("\n    Panel 1 y=0: [icon_helmet2] 투구 +2 (0/1)\n    Panel 2 y=-70: [icon_ore] 철광석 (12/8)\n    Panel 3 y=-140: [icon_gem] 보석 (2/1)",
            Example.Rows(recipe.parentTransform));
        Assert.Equal("icon_helmet3 투구 +3", recipe.resultImage.sprite.name + " " + recipe.resultText.text);
        Transform template = recipe.parentTransform.Find("RowSet");
        Assert.False(template.gameObject.activeSelf);
        // The inactive RowSet template plus three rows makes four children, so the old rows were
        // replaced, not appended to.
        Assert.Equal(4, recipe.parentTransform.Cast<Transform>().Count());

        // A second click hides the window.
        recipe.OnClickShowRecipe();
        Assert.False(recipe.showRecipe.activeSelf);
    }

    // 9. Reinforce panel
    [Fact]
    public void ReinforcePanelReplacesItsRowsWithTheStepsRows()
    {
        Scene scene = Start();
        scene.reinforcePanel.ShowPanel(2, 0);
        // Only the rows from the last call remain: shoes +1 at 0/1 and leather at 6/4.
        scene.reinforcePanel.ShowPanel(1, 3);
        Run(0.02f);
        Assert.Equal("\n    Panel 1 y=0: [icon_shoes1] 신발 +1 (0/1)\n    Panel 2 y=-70: [icon_leather] 가죽 (6/4)", Example.Rows(scene.reinforceRows));
    }

    // 10. Upgrade
    [Fact]
    public void UpgradeTakesExactlyTheMaterialsOrShowsThePopup()
    {
        Scene scene = Start();
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        TextWriter errors = Console.Error;
        // Output and errors go into one writer so the messages can be read in order; the finally
        // block puts the console back.
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            UpgradeManager manager = scene.upgradeManager;
            manager.UpgradeItem(0, 0, scene.blackSmith.GetItemDataArray(scene.inventory.GetCapacity()), scene.inventory);
            Assert.True(manager.ReturnUpgrade());
            Assert.Equal("weapon1이(가) 생성되었습니다.", log.ToString().Trim());
            string upgraded = " [0] 가죽 x4 [2] 보석 x1 [3] 검 +1 x1 [4] 보석 x1 [5] 철광석 x8 [6] 검 +1 x1";
            // Ore falls from 12 to 8 and leather from 6 to 4, and a new sword +1 shows in slot 6.
            Assert.Equal(upgraded, Example.Slots(scene.inventory));

            manager.UpgradeItem(1, 1, scene.blackSmith.GetItemDataArray(scene.inventory.GetCapacity()), scene.inventory);
            Assert.False(manager.ReturnUpgrade());
            Assert.True(scene.popupText.popup.activeSelf);
            Assert.Equal("재료가 부족합니다.", scene.popupText.popupText.text);
            // A failed check shows the popup and leaves every slot as it was.
            Assert.Equal(upgraded, Example.Slots(scene.inventory));

            manager.UpgradeItem(9, 0, scene.blackSmith.GetItemDataArray(scene.inventory.GetCapacity()), scene.inventory);
            Assert.EndsWith("잘못된 레시피 인덱스입니다.", log.ToString().Trim());
            // An out-of-range recipe index ends the log with its message and takes nothing.
            Assert.Equal(upgraded, Example.Slots(scene.inventory));
        }
        finally
        {
            Console.SetOut(console);
            Console.SetError(errors);
        }
    }

    [Fact]
    public void UpgradeStopsTakingAnItemOnceItsRequirementIsMet()
    {
        Scene scene = Start();
        // Holds 12 ore in two stacks, three one-gem slots and a sword +2.
        scene.LoadInventory((scene.ore, 5), (scene.ore, 7), (scene.gem, 1), (scene.gem, 1), (scene.gem, 1), (scene.equipment[0, 1], 1));
        scene.upgradeManager.UpgradeItem(0, 2, scene.blackSmith.GetItemDataArray(scene.inventory.GetCapacity()), scene.inventory);
        // Ore drops from 12 to 4, one gem slot is emptied, the sword +2 is used up, and a sword +3
        // appears in slot 6.
        Assert.Equal(" [0] 철광석 x4 [3] 보석 x1 [4] 보석 x1 [6] 검 +3 x1", Example.Slots(scene.inventory));
    }

    [Fact]
    public void RequirementsSumResourceStacksAndCountOtherItemsOneASlot()
    {
        Scene scene = Start();
        UpgradeRecipe weapon = scene.recipes[0];
        Assert.False(weapon.CheckRequirements(2, scene.blackSmith.GetItemDataArray(scene.inventory.GetCapacity()), scene.inventory));
        // After the step-2 check, the counts are 0 swords +2, 12 ore summed over stacks, and 2
        // gems counted one per slot.
        Assert.Equal(new[] { 0, 12, 2 }, new[] { weapon.GetItemCount(0), weapon.GetItemCount(1), weapon.GetItemCount(2) });
        Assert.True(weapon.CheckRequirements(0, scene.blackSmith.GetItemDataArray(scene.inventory.GetCapacity()), scene.inventory));
    }
}
