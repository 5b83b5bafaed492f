/*
 * Builds the achievements page when Unity wakes the component. It adds a header, an icon and a
 * back button that leads to the general page. Two buttons open the uxGameCenter achievements and
 * leaderboards views. A vertical round carousel holds one AchievementView for each entry in
 * uxGameCenter.Instance.Achievements. The carousel's step and collider height come from the size
 * of the views it holds, so the views are built before the carousel is configured.
 */
using System;
using System.Collections.Generic;
using Alpha;
using UnityEngine;
using uxLib.GameCenter;

public class MMAchievementsPage : MMPage
{
	private void Awake()
	{
		this.CreateHeader(LangLibrary.GetText("Achievements.Title"));
		KSprite icon = new GameObject("PageIcon").AddComponent<KSprite>();
		icon.transform.parent = base.transform;
		icon.transform.localPosition = new Vector3(Help.ScreenCenter.x, this._guiTopLevel);
		icon.Load("Atlases/MainMenu/MainMenu", "Achievements");
		this.CreateBackButton();
		// The back button is moved 100 to the right before the two service buttons below read its
		// position, so their offsets are measured from the moved spot.
		this.BackButton.transform.Translate(100f, 0f, 0f);
		this.BackButton.OnPressed += delegate(object sender, EventArgs e)
		{
			this._mm.SwithToPage(MainMenuPages.General);
		};
		KSpriteButton button = new GameObject("achv").AddComponent<KSpriteButton>();
		button.transform.parent = base.transform;
		// Sits left of the back button by half its width plus 60. The leaderboards button below
		// uses 160, so the two buttons are 100 apart.
		button.transform.localPosition = Help.Translate(this.BackButton.transform.localPosition, -this.BackButton.Size.x * 0.5f - 60f, 0f, 0f);
		button.CollectionPath = "Atlases/MainMenu/MainMenu";
		button.NormalSpritePath = "btnAchievements";
		button.NormalColor = Color.white;
		button.Load();
		button.OnPressed += delegate(object sender, EventArgs args)
		{
			uxGameCenter.Instance.ShowAchievements(null);
		};
		button = new GameObject("lb").AddComponent<KSpriteButton>();
		button.transform.parent = base.transform;
		button.transform.localPosition = Help.Translate(this.BackButton.transform.localPosition, -this.BackButton.Size.x * 0.5f - 160f, 0f, 0f);
		button.CollectionPath = "Atlases/MainMenu/MainMenu";
		button.NormalSpritePath = "btnLeaderboards";
		button.NormalColor = Color.white;
		button.Load();
		button.OnPressed += delegate(object sender, EventArgs args)
		{
			uxGameCenter.Instance.ShowLeaderboards(null);
		};
		float topLevel = this._guiHeaderLevel - 50f;
		float bottomLevel = 170f;
		CarrouselListBox carrouselListBox = new GameObject("Scroll").AddComponent<CarrouselListBox>();
		// Only the width, 80% of the screen, is used for the views. The height is replaced before
		// this value becomes the carousel collider.
		Vector2 colliderSize = new Vector2(Help.ScreenSize.x * 0.8f, 0f);
		AchievementView achievementView = null;
		uxAchievementsCollection achievements = uxGameCenter.Instance.Achievements;
		List<KGUI> list = new List<KGUI>(achievements.Count);
		for (int i = 0; i < achievements.Count; i++)
		{
			Achievement achievement = achievements[i] as Achievement;
			achievementView = new GameObject(achievement.Name).AddComponent<AchievementView>();
			achievementView.Load(achievement, colliderSize);
			list.Add(achievementView);
		}
		carrouselListBox.transform.parent = base.transform;
		// Centred between bottomLevel and topLevel. With a header level of 800, topLevel is 750
		// and y is 170 + (750 − 170) / 2 = 460.
		carrouselListBox.transform.localPosition = new Vector3(Help.ScreenCenter.x, bottomLevel + (topLevel - bottomLevel) * 0.5f, 0f);
		carrouselListBox.Orientation = CarrouselMenu.ScrollOrientation.Vertical;
		carrouselListBox.Style = CarrouselMenu.ScrollStyle.Round;
		// Spacing is the height of the last view built plus a gap of 30.
		carrouselListBox.DistanceStep = achievementView.Size.y + 30f;
		carrouselListBox.ScaleStep = 0.3f;
		colliderSize = Help.ScreenSize * 0.8f;
		// The collider is 5.5 steps tall. For example, views 100 high give a step of 130 and a
		// collider 715 high.
		colliderSize.y = carrouselListBox.DistanceStep * 5.5f;
		carrouselListBox.ColliderSize = colliderSize;
		carrouselListBox.AddChilds(list.ToArray());
		carrouselListBox.Load();
	}
}
