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
		KSprite ksprite = new GameObject("PageIcon").AddComponent<KSprite>();
		ksprite.transform.parent = base.transform;
		ksprite.transform.localPosition = new Vector3(Help.ScreenCenter.x, this._guiTopLevel);
		ksprite.Load("Atlases/MainMenu/MainMenu", "Achievements");
		this.CreateBackButton();
		this.BackButton.transform.Translate(100f, 0f, 0f);
		this.BackButton.OnPressed += delegate(object sender, EventArgs e)
		{
			this._mm.SwithToPage(MainMenuPages.General);
		};
		KSpriteButton ksspriteButton = new GameObject("achv").AddComponent<KSpriteButton>();
		ksspriteButton.transform.parent = base.transform;
		ksspriteButton.transform.localPosition = Help.Translate(this.BackButton.transform.localPosition, -this.BackButton.Size.x * 0.5f - 60f, 0f, 0f);
		ksspriteButton.CollectionPath = "Atlases/MainMenu/MainMenu";
		ksspriteButton.NormalSpritePath = "btnAchievements";
		ksspriteButton.NormalColor = Color.white;
		ksspriteButton.Load();
		ksspriteButton.OnPressed += delegate(object sender, EventArgs args)
		{
			uxGameCenter.Instance.ShowAchievements(null);
		};
		ksspriteButton = new GameObject("lb").AddComponent<KSpriteButton>();
		ksspriteButton.transform.parent = base.transform;
		ksspriteButton.transform.localPosition = Help.Translate(this.BackButton.transform.localPosition, -this.BackButton.Size.x * 0.5f - 160f, 0f, 0f);
		ksspriteButton.CollectionPath = "Atlases/MainMenu/MainMenu";
		ksspriteButton.NormalSpritePath = "btnLeaderboards";
		ksspriteButton.NormalColor = Color.white;
		ksspriteButton.Load();
		ksspriteButton.OnPressed += delegate(object sender, EventArgs args)
		{
			uxGameCenter.Instance.ShowLeaderboards(null);
		};
		float num = this._guiHeaderLevel - 50f;
		float num2 = 170f;
		CarrouselListBox carrouselListBox = new GameObject("Scroll").AddComponent<CarrouselListBox>();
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
		carrouselListBox.transform.localPosition = new Vector3(Help.ScreenCenter.x, num2 + (num - num2) * 0.5f, 0f);
		carrouselListBox.Orientation = CarrouselMenu.ScrollOrientation.Vertical;
		carrouselListBox.Style = CarrouselMenu.ScrollStyle.Round;
		carrouselListBox.DistanceStep = achievementView.Size.y + 30f;
		carrouselListBox.ScaleStep = 0.3f;
		colliderSize = Help.ScreenSize * 0.8f;
		colliderSize.y = carrouselListBox.DistanceStep * 5.5f;
		carrouselListBox.ColliderSize = colliderSize;
		carrouselListBox.AddChilds(list.ToArray());
		carrouselListBox.Load();
	}
}
