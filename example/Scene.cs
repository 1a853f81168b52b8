/*
 * Builds in memory the objects the game scripts expect from a loaded scene: a battle screen with
 * player and enemy panels, and a blacksmith window. That window holds the inventory, four upgrade
 * recipes, the upgrade manager and the recipe and reinforce panels. Public fields are assigned
 * directly; private serialized ones go through Set, which finds them by reflection. Build clears
 * the frame loop first because every MonoBehaviour joins FrameLoop's unstarted list when it is
 * added. Start then runs on the first FrameLoop.Step, so every field has to be set before that
 * step. Items, sprites and clips are named after what they show so the printout can identify them.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the game's scene would hold: the battle screen and the blacksmith window, with every field
/// the scripts read set (the [SerializeField] private ones by reflection, as Unity's loader does).
/// Sprites and clips are blank placeholders named after what they show.
/// </summary>
public class Scene
{
    /// <summary>
    /// Game seconds per frame: 50 frames make one second.
    /// </summary>
    public const float FrameTime = 0.02f;

    public PlayerHP player;
    public EnemyHP enemy;
    public Slider playerBar;
    public Slider enemyBar;
    public SetSound setSound;

    public Rito.InventorySystem.Inventory inventory;
    public Rito.InventorySystem.ResourceItemData ore;
    public Rito.InventorySystem.ResourceItemData leather;
    public Rito.InventorySystem.ItemData gem;
    public Rito.InventorySystem.ItemData[,] equipment = new Rito.InventorySystem.ItemData[4, 3]; // [recipe, step]: the step's result
    /// <summary>
    /// One recipe per kind, in the same order as equipment's first index.
    /// </summary>
    public UpgradeRecipe[] recipes = new UpgradeRecipe[4];
    public UpgradeManager upgradeManager;
    public BlackSmithSystem blackSmith;
    public PopupText popupText;
    public InvenCheck invenCheck;
    public ShowRecipe showRecipe;
    public ShowReinforcePanel reinforcePanel;
    public Transform reinforceRows;

    /// <summary>
    /// A new scene: the frame loop forgets the old one.
    /// </summary>
    public static Scene Build()
    {
        // The order matters: clearing after building would drop the new components from the list
        // that gets Start.
        FrameLoop.Clear();
        Scene scene = new Scene();
        // Each window gets its own root object at the origin, so positions set on its direct
        // children are also their world positions.
        scene.BuildBattle(new GameObject("Battle").transform);
        scene.BuildBlacksmith(new GameObject("Blacksmith").transform);
        return scene;
    }

    void BuildBattle(Transform canvas)
    {
        // Player at 30 of 120 HP, enemy at 80 of 100; each panel's slider comes back through out.
        player = Side<PlayerHP>("player", new Vector3(300, 400, 0), 30, 120, canvas, out playerBar);
        enemy = Side<EnemyHP>("enemy", new Vector3(1100, 1400, 0), 80, 100, canvas, out enemyBar);
        // 맞는 쪽 판넬이 흔들린다
        player.panelShake = enemy.GetComponent<PanelShake>();
        // GetComponent finds something here only because Side has already added a PanelShake to
        // both panels.
        enemy.panelShake = player.GetComponent<PanelShake>();

        // PlayerImage shares the player's Image and idle sprite, so its changes land on the sprite
        // the watcher reads.
        PlayerImage playerImage = player.gameObject.AddComponent<PlayerImage>();
        playerImage.idle = player.idleImage;
        playerImage.idleS = player.idleS;
        playerImage.hsprite1 = Sprite("player_hit1");
        playerImage.hsprite2 = Sprite("player_hit2");
        // playerImage and _enemyHP are private serialized fields, so they go through Set.
        Set(player, "playerImage", playerImage);
        Set(player, "_enemyHP", enemy);
        // The arrow flies from (400, 450) to (1000, 1350); start, end and arrow share one root, so
        // their local and world positions agree.
        player.startPanel = Make<Transform>("arrow start", canvas);
        player.startPanel.localPosition = new Vector3(400, 450, 0);
        player.endPanel = Make<Transform>("arrow end", canvas);
        player.endPanel.localPosition = new Vector3(1000, 1350, 0);
        player.arrowImage = Make<Image>("arrow", canvas);
        player.arrowImage.transform.localPosition = player.startPanel.localPosition;
        player.arrowImage.gameObject.SetActive(false);
        player.hitAudioSource = Make<AudioSource>("player audio", canvas);
        player.shootSound = Clip("shoot", 0.5f);
        player.hitSound = Clip("arrow_hit", 0.5f);

        // The bite image sits under the player's panel and starts hidden.
        enemy.biteImage = new GameObject("bite image");
        enemy.biteImage.transform.SetParent(player.transform);
        enemy.biteImage.SetActive(false);
        enemy.AaudioSource = Make<AudioSource>("enemy hit audio", canvas);
        enemy.WaudioSource = Make<AudioSource>("enemy attack audio", canvas);
        enemy.AClip = Clip("enemy_attack", 0.5f);
        enemy.hClip1 = Clip("bite_hit1", 0.5f);
        enemy.hClip2 = Clip("bite_hit2", 0.5f);
        enemy.hClip3 = Clip("bite_hit3", 0.5f);
        enemy.hClip4 = Clip("bite_hit4", 0.5f);
        enemy.hClip5 = Clip("bite_hit5", 0.5f);
    }

    /// <summary>
    /// One side's panel: image, HP bar and stats, shake and lunge.
    /// </summary>
    static T Side<T>(string side, Vector3 position, int hp, int maxHp, Transform canvas, out Slider bar) where T : HpBar, new()
    {
        // The panel object itself carries the Image, PS, PanelShake and AttackAnimation, so
        // GetComponent on the panel finds each of them and the watcher reads the Image that
        // idleImage holds.
        T hpBar = Make<T>(side + " panel", canvas);
        hpBar.transform.localPosition = position;
        hpBar.idleS = Sprite(side + "_idle");
        hpBar.attackS = Sprite(side + "_attack");
        hpBar.idleImage = hpBar.gameObject.AddComponent<Image>();
        hpBar.idleImage.sprite = hpBar.idleS;
        hpBar.hpStat = Make<TextMeshProUGUI>(side + " HP text", hpBar.transform);
        bar = Make<Slider>(side + " HP bar", hpBar.transform);
        PS ps = hpBar.gameObject.AddComponent<PS>();
        ps.HP = hp;
        ps.Max_HP = maxHp;
        Set(hpBar, "HPbar", bar);
        // HPbar and _ps are private fields, found by Set in the class that declares them.
        Set(hpBar, "_ps", ps);

        PanelShake shake = hpBar.gameObject.AddComponent<PanelShake>();
        shake.image = hpBar.idleImage;
        shake.idleS = hpBar.idleS;
        shake.hurt = Sprite(side + "_hurt");
        hpBar.attackAnimation = hpBar.gameObject.AddComponent<AttackAnimation>();
        // Finds the panel's own transform, because each GameObject is made with a RectTransform as
        // its first component.
        hpBar.attackAnimation.panel = hpBar.GetComponent<RectTransform>();
        return hpBar;
    }

    void BuildBlacksmith(Transform canvas)
    {
        // SetSound plays through an AudioSource on its own object; its three clips last 0.8, 1 and
        // 1 seconds.
        setSound = Make<SetSound>("sound", canvas);
        setSound.firstAudio = setSound.gameObject.AddComponent<AudioSource>();
        setSound.firstClip = Clip("hammer", 0.8f);
        setSound.secondClip = Clip("reinforce_success", 1f);
        setSound.thirdClip = Clip("reinforce_fail", 1f);
        // EEP starts hidden, with its text and confirm button as children; the dialog object
        // starts shown.
        setSound.EEP = new GameObject("EEP");
        setSound.EEP.SetActive(false);
        setSound.EEggD = Make<TextMeshProUGUI>("EEggD", setSound.EEP.transform);
        setSound.confirmButton = Make<Button>("confirm", setSound.EEP.transform);
        setSound.DialogObject = new GameObject("dialog");

        // Ore and leather stack up to 20 a slot; gem is a plain ItemData, which the inventory
        // keeps one to a slot.
        ore = Item<Rito.InventorySystem.ResourceItemData>("ore", "철광석");
        ore.MaxAmount = 20;
        leather = Item<Rito.InventorySystem.ResourceItemData>("leather", "가죽");
        leather.MaxAmount = 20;
        gem = Item<Rito.InventorySystem.ItemData>("gem", "보석");

        // weapon, helmet, armor, shoes; each step needs the result of the one before it
        string[] kinds = { "weapon", "helmet", "armor", "shoes" };
        string[] names = { "검", "투구", "갑옷", "신발" };
        for (int r = 0; r < kinds.Length; r++)
        {
            for (int s = 0; s < 3; s++)
            {
                // For example r = 0, s = 2 gives the asset name "weapon3" and the display name
                // names[0] + " +3".
                equipment[r, s] = Item<Rito.InventorySystem.ItemData>(kinds[r] + (s + 1), names[r] + " +" + (s + 1));
            }
            recipes[r] = ScriptableObject.CreateInstance<UpgradeRecipe>();
            recipes[r].name = kinds[r] + " recipe";
            // Quantities line up with items by index: step one takes 4 ore and 2 leather, step two
            // the first result and 4 leather, step three the second result, 8 ore and 1 gem.
            recipes[r].UpgradeSteps = new[]
            {
                Step(equipment[r, 0], new Rito.InventorySystem.ItemData[] { ore, leather }, 4, 2),
                Step(equipment[r, 1], new[] { equipment[r, 0], leather }, 1, 4),
                Step(equipment[r, 2], new[] { equipment[r, 1], ore, gem }, 1, 8, 1),
            };
        }

        // Loaded on the next line into 12 slots: ore 5 in slot 0 and 7 in slot 5, leather 6 in
        // slot 1, gems in slots 2 and 4, weapon1 in slot 3, the rest empty.
        inventory = Make<Rito.InventorySystem.Inventory>("inventory", canvas);
        // 철광석이 두 칸에 나뉘어 있다
        LoadInventory((ore, 5), (leather, 6), (gem, 1), (equipment[0, 0], 1), (gem, 1), (ore, 7));

        blackSmith = Make<BlackSmithSystem>("blacksmith system", canvas);
        // The blacksmith, InvenCheck and both panels all get this same inventory object.
        Set(blackSmith, "inventory", inventory);
        popupText = Make<PopupText>("popup text", canvas);
        // The popup starts hidden, with its label as a child.
        popupText.popup = new GameObject("popup");
        popupText.popup.SetActive(false);
        popupText.popupText = Make<TextMeshProUGUI>("popup label", popupText.popup.transform);
        upgradeManager = Make<UpgradeManager>("upgrade manager", canvas);
        // Set stores the array reference itself, so the manager and scene.recipes hold the same
        // recipes.
        Set(upgradeManager, "upgradeRecipes", recipes);
        Set(upgradeManager, "_RSystem", blackSmith);
        Set(upgradeManager, "_PopupText", popupText);
        invenCheck = Make<InvenCheck>("inven check", canvas);
        Set(invenCheck, "inventory", inventory);

        showRecipe = Make<ShowRecipe>("show recipe", canvas);
        // The recipe window starts hidden and parents its buttons, result widgets and row
        // container.
        showRecipe.showRecipe = new GameObject("recipe window");
        showRecipe.showRecipe.SetActive(false);
        Transform window = showRecipe.showRecipe.transform;
        showRecipe.r1 = Make<Button>("r1", window);
        showRecipe.r2 = Make<Button>("r2", window);
        showRecipe.r3 = Make<Button>("r3", window);
        showRecipe.weapon = Make<Button>("weapon", window);
        showRecipe.helmet = Make<Button>("helmet", window);
        showRecipe.armor = Make<Button>("armor", window);
        showRecipe.shoes = Make<Button>("shoes", window);
        showRecipe.resultImage = Make<Image>("result image", window);
        showRecipe.resultText = Make<TextMeshProUGUI>("result text", window);
        showRecipe.parentTransform = Make<Transform>("recipe rows", window);
        // The row template sits inside the row container, where Example.Rows skips it because it
        // is inactive.
        Set(showRecipe, "rScrollPanel", Row("RowSet", showRecipe.parentTransform));
        Set(showRecipe, "_upgradeManager", upgradeManager);
        Set(showRecipe, "inventory", inventory);
        Set(showRecipe, "BlackSmithSystem", blackSmith);

        reinforcePanel = Make<ShowReinforcePanel>("reinforce panel", canvas);
        // reinforceRows and the panel's parentTransform are the same Transform, so Example watches
        // the container the panel fills.
        reinforceRows = reinforcePanel.parentTransform = Make<Transform>("reinforce rows", reinforcePanel.transform);
        Set(reinforcePanel, "rScrollPanel", Row("ReinforceRowSet", reinforceRows));
        Set(reinforcePanel, "_upgradeManager", upgradeManager);
        Set(reinforcePanel, "inventory", inventory);
        Set(reinforcePanel, "BlackSmithSystem", blackSmith);
    }

    /// <summary>
    /// The inventory's saved slots, as the loader sets them; the rest of its slots are empty.
    /// </summary>
    public void LoadInventory(params (Rito.InventorySystem.ItemData item, int amount)[] saved)
    {
        // Array.Resize pads with default tuples, which are empty slots (null, 0): six saved
        // entries become 12 slots, the last six empty. Entries beyond the capacity are cut off.
        System.Array.Resize(ref saved, inventory.GetCapacity());
        // Replaces the whole slots array, so earlier contents are gone.
        Set(inventory, "slots", saved);
    }

    /// <summary>
    /// The hidden row template: RMImage, RMText and ShowRM.
    /// </summary>
    static GameObject Row(string name, Transform parent)
    {
        GameObject row = new GameObject(name);
        row.transform.SetParent(parent);
        Make<Image>("RMImage", row.transform);
        Make<TextMeshProUGUI>("RMText", row.transform);
        Make<TextMeshProUGUI>("ShowRM", row.transform);
        // Deactivated only after its children are made; Instantiate copies activeSelf, so a clone
        // of it also starts hidden.
        row.SetActive(false);
        return row;
    }

    static UpgradeRecipe.UpgradeStep Step(Rito.InventorySystem.ItemData result, Rito.InventorySystem.ItemData[] items, params int[] quantities)
    {
        // RequiredQuantities[i] is the amount needed of RequiredItems[i].
        return new UpgradeRecipe.UpgradeStep { RequiredItems = items, RequiredQuantities = quantities, ResultingItem = result };
    }

    static T Item<T>(string name, string displayName) where T : Rito.InventorySystem.ItemData, new()
    {
        T item = ScriptableObject.CreateInstance<T>();
        // name is the object's own name, used for the icon sprite's name; Name is the display name
        // that Slots prints.
        item.name = name;
        item.Name = displayName;
        item.IconSprite = Sprite("icon_" + name);
        return item;
    }

    static T Make<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        // A GameObject already has its transform, so asking for Transform returns that one instead
        // of adding a second.
        return typeof(T) == typeof(Transform) ? gameObject.transform as T : gameObject.AddComponent<T>();
    }

    static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    static void Set(object target, string field, object value)
    {
        System.Type type = target.GetType();
        FieldInfo info;
        // Private fields of a base class are not found through a derived type, so the loop climbs
        // BaseType, searching with DeclaredOnly until a class declares the field. Only non-public
        // fields are looked for; a name that no class declares ends with type null and a
        // NullReferenceException.
        while ((info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null)
        {
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }
}
