using System;
using UnityEngine;

public class ReputationTutorial : TalkCloud
{
    public static TalkCloud Create(GameObject parent, Vector3 localPosition)
    {
        StackPanel panel = new GameObject("Panel").AddComponent<StackPanel>();
        panel.SortingOrder = 3;
        panel.Load();

        for (int i = 1; i <= 4; i++)
        {
            KText text = new GameObject("Text").AddComponent<KText>();
            text.FontPath = "Fonts/MyriadPro";
            text.Text = LangLibrary.GetText("Tutorial.RepHint" + i);
            if (i == 3)
                text.Text = string.Format(Help.MoneyFormat, text.Text, GameConst.GOLD_CROSS_BONUS);
            
            text.Color = Color.white;
            text.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
            text.VerticalAlignment = TextLabel.VerticalAlignment.Center;
            text.FontSize = 30;
            // Lines wrap at 65% of the target screen width.
            text.MaxWidth = (int)(Help.TargetScreenSize.x * 0.65f);
            text.Load();

            if (i == 2)
            {
                StackPanel warningHint = new GameObject("WarningHint").AddComponent<StackPanel>();
                warningHint.Offset = 15;
                warningHint.SortingOrder = 3;
                // The line and its marker form a nested panel, which is added to the main panel in
                // place of the bare text.
                warningHint.AddChild(text, -1);

                KText warnings = new GameObject("xs").AddComponent<KText>();
                warnings.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
                warnings.VerticalAlignment = TextLabel.VerticalAlignment.Center;
                warnings.FontSize = 40;
                warnings.FontPath = "Fonts/Rodchenko";
                warnings.Color = Palette.Red;
                warnings.Text = string.Empty;
                // Builds the label from three 'X' characters.
                for (int j = 0; j < 3; j++)
                    warnings.Text += 'X';

                warnings.Load();
                warningHint.AddChild(warnings, -1);

                warningHint.Sort();
                panel.AddChild(warningHint, -1);
            }
            else if (i == 3)
            {
                StackPanel feeHint = new GameObject("WarningHint").AddComponent<StackPanel>();
                feeHint.Offset = 15;
                feeHint.SortingOrder = 3;
                feeHint.AddChild(text, -1);

                KText bonus = new GameObject("xs").AddComponent<KText>();
                bonus.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
                bonus.VerticalAlignment = TextLabel.VerticalAlignment.Center;
                bonus.FontSize = 40;
                bonus.FontPath = "Fonts/Rodchenko";
                bonus.Color = Palette.Gold;
                // The label states the bonus per cross, formatted like the line above it.
                bonus.Text = string.Format(Help.MoneyFormat, "X = {0:N0}$", GameConst.GOLD_CROSS_BONUS);
                bonus.Load();
                feeHint.AddChild(bonus, -1);

                feeHint.Sort();
                panel.AddChild(feeHint, -1);
            }
            else
                panel.AddChild(text, -1);
        }
        
        panel.Sort();

        TalkCloud cloud = Create(parent, panel, localPosition, "Atlases/Gameplay/Gameplay", "Cloud", Palette.Darkness, true, false, true, true, tk2dBaseSprite.Anchor.UpperLeft);
        cloud.AnimateIn();

        return cloud;
    }
}
