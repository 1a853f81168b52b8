/*
 * Runs the game scripts without the engine. It builds the scene once and registers readers for
 * everything a player could see, then turns each command-line word into the call a click would
 * make. After each accepted word it steps the frame loop for four seconds of game time. After
 * every frame it prints only the watched values that changed and the clips played, with times
 * counted from the click. The static watched list, shown table and soundsShown counter carry this
 * state across frames, so Watch has to run before the first Show.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part. Builds the scene, runs the frame loop and turns each word into
/// the click a player would make, printing what the screen and the speakers show.
/// </summary>
public static class Example
{
    /// <summary>
    /// Usage text, printed when a word is unknown or when panel or upgrade lacks two integer
    /// arguments.
    /// </summary>
    const string Words = "words: shoot, bite, flicker, click, reinforce, clean, recipe, weapon, helmet, armor, shoes, r1, r2, r3, panel S R, upgrade R S";
    const float WordTime = 4f; // 한 단어 뒤에 흐르는 게임 시간

    /// <summary>
    /// Readers in registration order; Show calls every one each frame, so this order is also the
    /// print order.
    /// </summary>
    static readonly List<(string label, Func<string> value)> watched = new List<(string, Func<string>)>();
    /// <summary>
    /// Last printed value per label; a label with no entry yet is always printed, so the first Show
    /// prints everything.
    /// </summary>
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    /// <summary>
    /// Index of the first entry of AudioSource.played not printed yet.
    /// </summary>
    static int soundsShown;

    public static void Main(string[] words)
    {
        Scene scene = Scene.Build();
        Watch(scene);
        // One frame before any word, so FrameLoop calls Start on every component the scene made
        // and the first printout shows the state after Start, at 0.00s.
        FrameLoop.Step(Scene.FrameTime);
        Show(Time.time);

        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            int[] numbers = new int[2];
            // panel and upgrade take the next two words as integers: "panel 0 1" gives numbers {0,
            // 1} and skips past both.
            bool numbered = word == "panel" || word == "upgrade";
            if (numbered)
            {
                // When a number is missing or not an integer, only the command word is dropped,
                // and the words after it are then read as commands of their own.
                if (i + 2 >= words.Length || !int.TryParse(words[i + 1], out numbers[0]) || !int.TryParse(words[i + 2], out numbers[1]))
                {
                    Console.WriteLine(word + " takes two numbers. " + Words);
                    continue;
                }
                i += 2;
            }

            Console.WriteLine("> " + word + (numbered ? " " + numbers[0] + " " + numbers[1] : ""));
            // Taken before the click, so every time printed for this word, sounds included, counts
            // from the click.
            float clickTime = Time.time;
            try
            {
                // An unknown word prints the usage and runs no frames, so no game time passes for
                // it.
                if (!Click(scene, word, numbers))
                {
                    Console.WriteLine(Words);
                    continue;
                }
            }
            catch (Exception e)
            {
                // Unity logs an exception in a click and goes on
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            // With FrameTime 0.02 this is Math.Round(4 / 0.02) = 200 frames; rounding keeps a
            // float quotient just under 200 from losing a frame. Frames also run after a click
            // that threw.
            for (int frame = 0; frame < Math.Round(WordTime / Scene.FrameTime); frame++)
            {
                FrameLoop.Step(Scene.FrameTime);
                Show(clickTime);
            }
        }
    }

    /// <summary>
    /// Each case makes the call a click on that control would make; the recipe-window buttons go
    /// through onClick.Invoke, so they do only what listeners the button holds at that moment.
    /// </summary>
    static bool Click(Scene scene, string word, int[] numbers)
    {
        switch (word)
        {
            case "shoot": scene.player.ShootArrow(); break;
            case "bite": scene.enemy.AttackPlayer(); break;
            case "flicker": scene.player.GetComponent<PlayerImage>().StartChangingSprite(); break;
            case "click": scene.setSound.Sound(); break;
            case "reinforce": scene.setSound.ReinforceSound(); break;
            case "clean": scene.invenCheck.InvenCleaning(); break;
            case "recipe": scene.showRecipe.OnClickShowRecipe(); break;
            case "weapon": scene.showRecipe.weapon.onClick.Invoke(); break;
            case "helmet": scene.showRecipe.helmet.onClick.Invoke(); break;
            case "armor": scene.showRecipe.armor.onClick.Invoke(); break;
            case "shoes": scene.showRecipe.shoes.onClick.Invoke(); break;
            case "r1": scene.showRecipe.r1.onClick.Invoke(); break;
            case "r2": scene.showRecipe.r2.onClick.Invoke(); break;
            case "r3": scene.showRecipe.r3.onClick.Invoke(); break;
            case "panel": scene.reinforcePanel.ShowPanel(numbers[0], numbers[1]); break;
            case "upgrade":
                // The two numbers go straight to UpgradeItem, together with the blacksmith's slot
                // array, sized to the inventory's capacity, whose index is the slot number and
                // which holds null for empty slots.
                scene.upgradeManager.UpgradeItem(numbers[0], numbers[1], scene.blackSmith.GetItemDataArray(scene.inventory.GetCapacity()), scene.inventory);
                Console.WriteLine("ReturnUpgrade: " + scene.upgradeManager.ReturnUpgrade());
                break;
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// What the screen shows, read once a frame.
    /// </summary>
    static void Watch(Scene scene)
    {
        // Both sides get the same three readers; the side's name comes from comparing it with the
        // scene's player.
        foreach ((HpBar side, Slider bar) in new (HpBar, Slider)[] { (scene.player, scene.playerBar), (scene.enemy, scene.enemyBar) })
        {
            string name = side == scene.player ? "player" : "enemy";
            // Made once per side so its closure keeps the previous position from frame to frame.
            Func<string> position = Settled(side.transform);
            watched.Add((name + " sprite", () => side.idleImage.sprite.name));
            watched.Add((name + " panel", position));
            watched.Add((name + " HP", () => side.hpStat.text + ", slider " + bar.value.ToString("0.00")));
        }
        Func<string> arrow = Settled(scene.player.arrowImage.transform);
        // arrow() is called on every read, even while the arrow is hidden, so its remembered
        // position stays one frame old and a later move still shows as "moving".
        watched.Add(("arrow", () => { string position = arrow(); return Shown(scene.player.arrowImage.gameObject) + " " + position; }));
        watched.Add(("bite image", () => Shown(scene.enemy.biteImage)));

        SetSound sound = scene.setSound;
        watched.Add(("EEP", () => Shown(sound.EEP)));
        watched.Add(("dialog", () => Shown(sound.DialogObject)));
        // The quotes make an empty text visible as "", and " (confirm off)" is added only while
        // the confirm button is not interactable.
        watched.Add(("EEggD", () => "\"" + sound.EEggD.text + "\"" + (sound.confirmButton.interactable ? "" : " (confirm off)")));

        ShowRecipe recipe = scene.showRecipe;
        watched.Add(("recipe window", () => Shown(recipe.showRecipe)));
        // A null sprite gives an empty name between the brackets instead of throwing.
        watched.Add(("recipe result", () => "[" + recipe.resultImage.sprite?.name + "] " + recipe.resultText.text));
        watched.Add(("recipe rows", () => Rows(recipe.parentTransform)));
        watched.Add(("reinforce rows", () => Rows(scene.reinforceRows)));
        watched.Add(("popup", () => Shown(scene.popupText.popup) + " " + scene.popupText.popupText.text));
        watched.Add(("inventory", () => Slots(scene.inventory)));
    }

    /// <summary>
    /// Prints each watched value that changed, and the clips played since the last call.
    /// </summary>
    static void Show(float since)
    {
        string time = (Time.time - since).ToString("0.00") + "s";
        foreach ((string label, Func<string> value) in watched)
        {
            string now = value();
            // Unchanged values are skipped, so a value that stays the same for all 200 frames is
            // printed once.
            if (shown.TryGetValue(label, out string before) && before == now) continue;
            shown[label] = now;
            Console.WriteLine(time + "  " + label + ": " + now);
        }
        // Prints the clips added since the last call; a clip played during the click itself shows
        // as 0.00s.
        for (; soundsShown < AudioSource.played.Count; soundsShown++)
        {
            (float at, AudioSource source, AudioClip clip) = AudioSource.played[soundsShown];
            Console.WriteLine((at - since).ToString("0.00") + "s  sound: " + clip.name + " on " + source.name);
        }
    }

    /// <summary>
    /// A position, or "moving" while it changes from frame to frame.
    /// </summary>
    static Func<string> Settled(Transform transform)
    {
        string before = null;
        return () =>
        {
            Vector3 p = transform.position;
            // Positions are rounded to whole units, so a change under half a unit is not seen.
            string now = "(" + p.x.ToString("0") + ", " + p.y.ToString("0") + ")";
            // For example (300, 400) then (310, 400) gives "moving", and a next frame still at
            // (310, 400) gives "(310, 400)", so a move shows its end point one frame after it
            // stops. The first reading is always the position.
            string settled = before == null || now == before ? now : "moving";
            before = now;
            return settled;
        };
    }

    static string Shown(GameObject gameObject)
    {
        // Only the object's own flag; a hidden parent does not make it "hidden" here.
        return gameObject.activeSelf ? "shown" : "hidden";
    }

    /// <summary>
    /// The shown rows under parent: name, y, icon, item name and (owned/required).
    /// </summary>
    public static string Rows(Transform parent)
    {
        string rows = "";
        // Direct children only, in order; inactive ones, such as the hidden row template, are
        // skipped.
        foreach (Transform row in parent)
        {
            if (!row.gameObject.activeSelf) continue;
            // Each shown row must have children named RMImage, RMText and ShowRM with these
            // components, or Find or GetComponent gives null and this throws.
            rows += "\n    " + row.name + " y=" + row.localPosition.y + ": [" + row.Find("RMImage").GetComponent<Image>().sprite?.name + "] "
                + row.Find("RMText").GetComponent<TextMeshProUGUI>().text + " " + row.Find("ShowRM").GetComponent<TextMeshProUGUI>().text;
        }
        return rows == "" ? "none" : rows;
    }

    public static string Slots(Rito.InventorySystem.Inventory inventory)
    {
        string slots = "";
        // Only filled slots are listed, as " [slot] Name xAmount", so an empty inventory gives an
        // empty string.
        for (int i = 0; i < inventory.GetCapacity(); i++)
        {
            if (inventory.GetItemData(i) != null) slots += " [" + i + "] " + inventory.GetItemData(i).Name + " x" + inventory.GetCurrentAmount(i);
        }
        return slots;
    }
}
