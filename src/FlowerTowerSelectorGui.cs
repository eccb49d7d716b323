/*
 * Drives the in-game HUD. Start looks up named UI Toolkit elements and subscribes to atom events
 * for honey, health, boss kill and tower selection, and OnDestroy unsubscribes the same delegate
 * instances. Selecting a tower fills the info panel and rebuilds the purchase button for either a
 * seed or the next upgrade. A click deducts honey, calls PlantSeed or Upgrade on the tower and
 * refreshes the panel by calling the selection handler again. Losing or winning shows an overlay
 * and returns to scene 0 after five seconds.
 */
using System.Diagnostics;
using Bees;
using UnityAtoms.BaseAtoms;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UIElements;
using Debug = System.Diagnostics.Debug;

public class FlowerTowerSelectorGui : MonoBehaviour
{
    public UIDocument document;
    public FlowerTowerEvent selectionChanged;
    public IntVariable honeyMoney;

    [FormerlySerializedAs("honeyReceived")]
    public IntEvent honeyChanged;

    public IntEvent healthChanged;

    public TowerUpgradePath upgradePath;

    private TowerUpgradePath.UpgradeStepInfo currentStep;

    // UI Elements
    private int? buyCost;
    private Label money;
    private Label health;
    private Label flowerName;
    private Label flowerLevel;
    private Label numberOfBees;
    private Label purchaseCost;
    private VisualElement gameOver;
    private VisualElement gameWon;
    private Button purchaseAction;

    //sounds here
    public AudioSource buttonClickSound; // Add the Button's SOURCE AUDIO COMPONENT here

    public AudioSource backgroundMusic; // Add BackGround Music here if you want it to be destroyed when You Win or Lose the Game

    public AudioClip winSound;
    public AudioClip loseSound;

    public VoidEvent bossKilled;
    private System.Action<int> onHealthChanged;
    private System.Action onBossKilled;

    private void LoadStartScreen()
    {
        SceneManager.LoadSceneAsync(0);
    }

    void Start()
    {

        // Get UI elements
        money = document.rootVisualElement.Q<Label>("money");
        money.text = honeyMoney.Value.ToString();

        health = document.rootVisualElement.Q<Label>("health"); 
        // The health label starts as fixed text until the first healthChanged raise.
        health.text = "10";

        flowerName = document.rootVisualElement.Q<Label>("flowerName");
        flowerLevel = document.rootVisualElement.Q<Label>("flowerLevel");

        numberOfBees = document.rootVisualElement.Q<Label>("numberOfBees");
        purchaseCost = document.rootVisualElement.Q<Label>("purchaseCost");

        purchaseAction = document.rootVisualElement.Q<Button>("purchaseAction");
        gameOver = document.rootVisualElement.Q<VisualElement>("gameOver");
        gameWon = document.rootVisualElement.Q<VisualElement>("gameWon");

        honeyChanged.Register(OnMoneyReceived);

        // Replaces any inspector-assigned source with this object's own AudioSource, which also
        // plays the win and lose clips.
        buttonClickSound = gameObject.GetComponent<AudioSource>();

        healthChanged.Register(onHealthChanged = delegate(int healthVal)
        {
            if (healthVal > 0)
            {
                health.text = healthVal.ToString();
            }
            else
            {
                // The visibility check makes the lose sequence run once even if health keeps
                // dropping.
                if (!gameOver.visible)
                {
                    gameOver.visible = true;
                    backgroundMusic.Stop();
                    buttonClickSound.PlayOneShot(loseSound);
                    // Invoke needs this component still alive five seconds later to load the start
                    // scene.
                    Invoke(nameof(LoadStartScreen), 5);
                }
            }
        });

        bossKilled.Register(onBossKilled = delegate
        {
            gameWon.visible = true;
            backgroundMusic.Stop();
            buttonClickSound.PlayOneShot(winSound);
            Invoke(nameof(LoadStartScreen), 5);
        });

        selectionChanged.Register(OnFlowerTowerSelectionChanged);
    }

    void OnDestroy()
    {
        // The event assets outlive the scene: a new game must not reach this destroyed HUD.
        honeyChanged.Unregister(OnMoneyReceived);
        healthChanged.Unregister(onHealthChanged);
        bossKilled.Unregister(onBossKilled);
        selectionChanged.Unregister(OnFlowerTowerSelectionChanged);
    }

    public void OnMoneyReceived(int newMoney)
    {
        money.text = newMoney.ToString();
        // buyCost is null before any selection and when the selected tower has no next step, and
        // then the button state is left as it is; otherwise, for example, 8 honey against a cost
        // of 10 disables the button.
        if (buyCost != null)
            purchaseAction.SetEnabled(newMoney >= buyCost);
    }

    public void OnFlowerTowerSelectionChanged(FlowerTower flowerTower)
    {
        flowerName.text = flowerTower.name;
        numberOfBees.text = flowerTower.BeeCount.ToString();
        if (flowerTower.isPlanted)
        {
            var hasStep = upgradePath.TryGetUpgradeStepInfo(flowerTower.currentLevel, out currentStep);
            buyCost = currentStep?.honeyCost;
            // Short-circuiting keeps currentStep from being read when no step exists.
            purchaseAction.SetEnabled(hasStep && !(honeyMoney.Value < currentStep.honeyCost));
            purchaseCost.text = hasStep ? currentStep.honeyCost.ToString() : "-";
            purchaseAction.text = "Buy Fertilizer";
            // The shown level is one-based: currentLevel 0 with three steps reads 1/3.
            flowerLevel.text = $"{flowerTower.currentLevel + 1}/{upgradePath.MaxLevel}";

            // Assigning a new Clickable drops the clicked handlers added for earlier selections,
            // so one press runs only this tower's purchase.
            purchaseAction.clickable = new Clickable(delegate
            {
                // do nothing to prevent double execution of the action
            });
            purchaseAction.clicked += delegate
            {
                // Reads the currentStep field at click time, which the latest selection refresh
                // has set.
                honeyMoney.Value -= currentStep.honeyCost;
                flowerTower.Upgrade(currentStep);
                // Refreshing recomputes the step, cost and button for the new level and replaces
                // this handler.
                OnFlowerTowerSelectionChanged(flowerTower);
                buttonClickSound.Play();
            };
        }
        else
        {
            // The seed cost is copied to a local, so the click handler charges the cost seen at
            // selection time.
            var upgradeCost = upgradePath.seedPurchaseInfo.honeyCost;
            purchaseCost.text = upgradeCost.ToString();
            purchaseAction.SetEnabled(honeyMoney.Value >= upgradeCost);
            purchaseAction.text = "Buy Seed";
            flowerLevel.text = "-";
            buyCost = upgradeCost;

            purchaseAction.clickable = new Clickable(delegate
            {
                // do nothing to prevent double execution of the action
            });
            purchaseAction.clicked += delegate
            {
                honeyMoney.Value -= upgradeCost;
                flowerTower.PlantSeed();
                OnFlowerTowerSelectionChanged(flowerTower);
                buttonClickSound.Play();
            };
        }
    }
}
