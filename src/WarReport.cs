/*
 * Builds a faction report in war style. It lays out a row of weapon icons with white placeholders
 * filling up to ten, puts a camouflage mesh over the report's width, and adds a war icon that is
 * flagged when the war began this turn.
 */
using UnityEngine;

public class WarReport : FactionReport 
{
	
	protected override Color flipColor { get { return Palette.Millitary; } }
	protected override Color positiveColor { get { return Palette.Red; } }
	protected override Color normalColor { get { return Color.black; } }
	
	public override void Load(Faction faction, Color color, int changes = 0, bool live = true, bool isPassion = false)
	{
		// _offset is set before base.Load runs, so it is already in place for any CreateCross call
		// made during it.
		_offset = -9;
		// The color parameter is ignored; Palette.Millitary is always passed on.
		base.Load(faction, Palette.Millitary, changes, live, isPassion);
		
		// This fills the empty slots with white. For example, reputation 6 gives white icons at
		// indices 6 to 9. Reputation 10 or more adds none.
		for (int i = faction.Reputation; i < 10; i++)
			CreateCross(i, Color.white).transform.Translate(0f, 0f, 0.01f);

		var camouflage = new GameObject("Camouflage").AddComponent<RectMesh>();
		camouflage.transform.parent = transform;
		camouflage.transform.localPosition = new Vector3(0f, 0f, -0.05f);
		camouflage.Build(Instantiate(Resources.Load<Material>("Materials/Camouflage")), new Vector3(Help.TargetScreenSize.x, Height), null);
		camouflage.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.35f * Help.TargetScreenScale.x, 0.27f);
		camouflage.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0.02f);
		CreateStatusIcon("WarIcon", GameSession.Current.Disasters.War.FirstTurn == GameSession.Current.Turns);
	}

	protected override KGUI CreateCross(int index, Color color, bool isGold = false, bool live = false)
	{
		if (index >= 10)
			return null;
			
		var ret = new GameObject("W").AddComponent<KSprite>();
		ret.transform.parent = _xPanel.transform;
		// Teal requests are drawn in red.
		ret.Color = color == Palette.Teal ? Palette.Red : color;
		ret.Load("Atlases/Gameplay/Gameplay", "WarWeapon");
		Items.Add(ret);
		if (index == 0 && !isGold)
			xSize = ret.Size;
		if (isGold)
		{
			if (_faction.Reputation > GameConst.REPUTATION_MAX_TWICE)
			{
				if (!live)
				{
					// This squeezes the gold icons into nine slots. With an icon width of 40 and
					// _offset of -9, reputation 20 gives a step of 31*9/9 = 31, while reputation
					// 29 gives a step of 279/18 = 15.5.
					float padding = (xSize.x + _offset) * 9 / (_faction.Reputation - 10 - 1) - xSize.x;
					ret.transform.localPosition = new Vector3(index * (xSize.x + padding), -xSize.y - _offset * 0.5f);
				}
				else
					ret.transform.localPosition = new Vector3((xSize.x + _offset) * 9, -xSize.y - _offset * 0.5f);
			}
			else
				ret.transform.localPosition = new Vector3(index * (xSize.x + _offset), -xSize.y - _offset * 0.5f);
		}
		else
			ret.transform.localPosition = new Vector3(index * (xSize.x + _offset), 0f);

		return ret;
	}
}
