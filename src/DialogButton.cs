/*
 * A sliced button that can show a resource icon and a price, and charges the player before a press
 * goes through. Load(text, type, count, color) sets the fixed atlas, font and colors and picks the
 * icon and click sound for the resource. It then builds an icon and an optional counter as child
 * objects, and UpdateCost lays them out and sizes the button. InvokePress goes through
 * CheckResources, which deducts stars or money or opens a purchase dialog instead. A
 * rewarded-video press fires only from the ad callback. The SortingOrder, Layer and Color setters
 * pass their values on to the child icon and counter.
 */
using System;
using UnityEngine;
using Alpha;

public class DialogButton : KSlicedButton
{
    public enum Resource
    {
        None,
        Money,
        Stars,
        RewardedVideo
    }
    public static readonly Vector2 SIZE = new Vector2(350, 76);
    public static readonly Vector2 BIG_SIZE = new Vector2(400, 100);
    public static readonly Vector2 SMALL_SIZE = new Vector2(228, 100);
    
    private Resource _currentResource;
    private KSprite _icon;
    private KText _count;


    private int _cost;

    #region Overrided sort orders

    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;

            if (_icon != null)
                _icon.SortingOrder = value;
            if (_count != null)
                _count.SortingOrder = value;
        }
    }

    public override int Layer
    {
        get
        {
            return base.Layer;
        }
        set
        {
            base.Layer = value;

            if (_icon != null)
                _icon.gameObject.layer = value;
            if (_count != null)
                _count.gameObject.layer = value;
        }
    }

    #endregion

	// Use this for initialization
	protected override void Awake () {
        base.Awake();
        _isLoaded = true;
	}

    public override void Load()
    {
        // Callers must use the overload that takes the label text and resource.
        throw new NotSupportedException("Loading DialogButton without parameters doesn't supported!");
    }

    public void Load(string text, Resource type = Resource.None, int count = -1, Color? color = null)
    {
        _currentResource = type;

        CollectionPath = "Atlases/Gameplay/Gameplay";
        NormalSpritePath = "Rect";
        FontPath = "Fonts/MyriadPro";
        FontSize = 30;
        Text = text;
        TextOffsetY = 3;
        TextColor = Color.black;

        // Priority: an explicit color wins; otherwise Stars is blue, Money and RewardedVideo are
        // green, and everything else is gray.
        if (color != null)
            NormalColor = color.Value;
        else if (type == Resource.Stars)
            NormalColor = Palette.ButtonsBlue;
        else if (type == Resource.Money || type == Resource.RewardedVideo)
            NormalColor = Palette.MoneyGreen;
        else
            NormalColor = Palette.ButtonsGray;

        Color c = Color.white;
        string iconPath = string.Empty;

        switch (type)
        {
            case Resource.Money:
                iconPath = "MoneyIcon";
                ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_buy");
                break;
            case Resource.Stars:
                iconPath = "CoinsIcon";
                ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_buy_star");
                break;
            case Resource.RewardedVideo:
                iconPath = "AdsIcon";
                c = Palette.VungleGreen;
                break;
        }
        // Runs after the paths and colors above are assigned and before the children exist, so the
        // icon and counter copy the button's SortingOrder and Layer.
        base.Load();
        
        // Resource.None has no icon, so no counter is built either; count is still stored as _cost
        // by UpdateCost.
        if (!string.IsNullOrEmpty(iconPath))
        {
            _icon = new GameObject("Icon").AddComponent<KSprite>();
            _icon.transform.parent = transform;
            _icon.SortingOrder = SortingOrder;
            _icon.gameObject.layer = Layer;
            _icon.Load("Atlases/Gameplay/Gameplay", iconPath);
            _icon.Color = c;

            // The default count of -1 gives an icon with no number next to it.
            if (count >= 0)
            {
                _count = new GameObject("Counter").AddComponent<KText>();
                _count.transform.parent = transform; 
                _count.SortingOrder = SortingOrder;
                _count.Layer = Layer;
                _count.FontPath = "Fonts/Rodchenko";
                _count.FontSize = 45;
                _count.Color = Color.black;
                _count.Load();
            }
        }

        UpdateCost(count);
    }

    public void UpdateCost(int cost)
    {
        _cost = cost;
        Label.transform.localPosition = new Vector3(0, TextOffsetY, -2);
        // Width is padding plus content. Example: a label 100 wide, an icon 40 and a counter 60
        // give 140, then 190, then 260. That is below SIZE.x, so the button keeps 350x76.
        float width = Label.Text == string.Empty ? 20f : Label.Size.x + 40f;

        if (_icon != null)
        {
            width += _icon.Size.x + 10f;
            _icon.transform.localPosition = new Vector3(0, 0, -0.1f);

            if (_count != null)
            {
                _count.Text = Help.FormatMoney(_cost);
                // The counter is centered on the half-difference between the icon and label
                // widths, 4 units lower and in front at z -4.
                _count.transform.localPosition = new Vector3((_icon.Size.x - Label.Size.x) * 0.5f, -4, -4);
                width += _count.Size.x + 10f;
            }

            // The icon moves left by half of label plus counter plus 5, and the label moves right
            // by half of icon plus counter plus 5, so the group sits side by side around the
            // center. Example: label 100, icon 40, no counter puts the icon at -55 and the label
            // at 25.
            _icon.transform.Translate((Label.Size.x + (_count != null ? _count.Size.x : 0)) * -0.5f - 5, 0, 0);
            Label.transform.Translate((_icon.Size.x + (_count != null ? _count.Size.x : 0)) * 0.5f + 5, 0, 0);
        }

        // The width only grows past SIZE.x; the height always stays SIZE.y.
        Size = width > SIZE.x ? new Vector2(width, SIZE.y) : SIZE;
    }

    /// <summary>
    /// Проверка наличия денег или звёзд в зависимости от типа. В случан отсутствия необходимого ресурса будет открыто диалоговое окно с предложением его купить.
    /// </summary>
    private bool CheckResources()
    {
        switch (_currentResource)
        {
            case Resource.RewardedVideo:
                // With no video ready, the press is silently dropped.
                if (AdHelper.HasRewardedVideo)
                    AdHelper.ShowRewaredVideo(result =>
                    {
                        if (result)
                            base.InvokePress();
                    });

                // Returns false so InvokePress does not press now; the ad callback may press
                // later.
                return false;
            case Resource.Stars:
                bool isEnough;

                if (isEnough = (Player.RealPlayer.StarCoins >= _cost))
                {
                    // The stars are deducted before the press action runs.
                    Player.RealPlayer.StarCoins -= _cost;
                }
                else
                {
                    // Opened through the priority path, so it interrupts the dialog that is
                    // currently showing.
                    SceneController.Instance.DialogsPool.ShowDialogImmediate(BlackMarketDialog.Create());
                }
                
                return isEnough;

            case Resource.Money:
                if (isEnough = (GameSession.Current.Money >= _cost))
                {
                    GameSession.Current.Money -= _cost;
                    GameSession.Current.MoneySpend += _cost;
                    AchievementProgress.IncreaseBy("BudgetMaster", _cost);
                }
                else
                {
                    // The number of million-sized blocks needed to cover the shortfall. Example:
                    // Money 300000 and cost 2500000 give -2200000 / -1000000 = 2 by integer
                    // division, plus 1, so 3 blocks and 3000000 offered.
                    int multiplier = (GameSession.Current.Money - _cost) / -1000000 + 1;

                    SceneController.Instance.DialogsPool.ShowDialogImmediate(
                        Dialogs.BuyMoneyDialog(
                            multiplier,
                            res =>
                            {
                                if (res == DialogResult.Positive)
                                {
                                    // Only adds money; the button is not pressed again, so the
                                    // player has to tap it once more.
                                    GameSession.Current.Money += 1000000 * multiplier;
                                }
                            }));
                }

                return isEnough;

            default:
                return true;
        }
    }

    public override void InvokePress()
    {
        if (CheckResources())
            base.InvokePress();
    }

    public override Color Color
    {
        get
        {
            return base.Color;
        }
        set
        {
            base.Color = value;

            // Only the alpha passes to the children, so a tint such as the green video icon is
            // kept.
            if (_icon != null)
                _icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
            if (_count != null)
                _count.Color = new Color(_count.Color.r, _count.Color.g, _count.Color.b, value.a);
        }
    }
}
