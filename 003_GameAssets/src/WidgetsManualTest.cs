/*
 * Builds a manual test scene of custom widgets under a UIPanel added to this object: a round
 * sprite, radial rays and a sliced line at x -200, an edged nine-slice sprite, and six wrapped
 * labels that vary in position, width, text and wrapping, so their drawing can be checked by eye.
 */
using GameAssets;

using UnityEngine;

public class WidgetsManualTest : MonoBehaviour
{
    protected void Start()
    {
		gameObject.AddComponent<UIPanel>();
		
		// 圆形图
		RoundSprite sprite = NGUITools.AddChild<RoundSprite>(gameObject);
		sprite.transform.localPosition = new Vector3(-200f, 100f);
		sprite.atlas = FightUiSprites.FightUiAtlas();
		sprite.spriteName = FightUiSprites.EnemyUnitBack;
		sprite.depth = 10;
		sprite.MakePixelPerfect();
		
		// 光辐射
		RadialRays radial = NGUITools.AddChild<RadialRays>(gameObject);
		radial.SetRays(10, 0.1f, Color.green, new Color(1f, 0f, 0.5f, 0f));
		radial.transform.localPosition = new Vector3(-200f, 0f);
		radial.transform.localScale = Vector3.one * 100f;
		
		// The line is placed at the same point as the rays, (-200, 0).
		SlicedLine sline = NGUITools.AddChild<SlicedLine>(gameObject);
		sline.atlas = CommonSprites.CommonAtlas();
		sline.spriteName = CommonSprites.NotifyBack;
		sline.transform.localPosition = new Vector3(-200f, 0f);
		sline.MakePixelPerfect();
		sline.width = 200;
		
		// 九宫格带Ps
		EdgingSprite ps = NGUITools.AddChild<EdgingSprite>(gameObject);
		ps.pivot = UIWidget.Pivot.TopLeft;
		ps.SetInsets(20, 50, 100, 50);
		ps.atlas = FightUiSprites.FightUiAtlas();
		ps.spriteName = FightUiSprites.SelectedUnitBack;
		ps.transform.localPosition = new Vector3(-200f, -100f);
		ps.width = 200;
		ps.height = 200;

		// The loop runs six times, with i from 0 to 5 inclusive.
		for(int i = 0; i <=5; i ++)
		{
			UILabel labelTest = MeshGeneration.WidgetFactory.CreateWrappedLabel(base.gameObject);
			MeshGeneration.Fonts.ApplyTo(labelTest, MeshGeneration.Fonts.GetMediumFont());
			MeshGeneration.LabelExtensions.SetDimmed(labelTest, false);
			labelTest.pivot = UIWidget.Pivot.Left;
			labelTest.overflowMethod = UILabel.Overflow.ResizeHeight;
			labelTest.wrapText = MeshGeneration.WidgetFactory.WrapText;
			// Labels 0 and 1 share position, width and text and differ only in wrapText, which
			// label 0 sets to null, so the two overlap for comparison.
			if(i == 0)
			{
				labelTest.transform.localPosition = new Vector3(100f, 270f);
				labelTest.width = 222;
				labelTest.text = "Я получил новый ранг - сержант (E-4)";
				labelTest.wrapText = null;
			}
			else if(i == 1)
			{
				labelTest.transform.localPosition = new Vector3(100f, 270f);
				labelTest.width = 222;
				labelTest.text = "Я получил новый ранг - сержант (E-4)";
			}
			else if(i == 2)
			{
				labelTest.transform.localPosition = new Vector3(100f, 200f);
				labelTest.width = 222;
				labelTest.text = "Я получил новый ранг - сержант (E-4)";
			}
			else if(i == 3)
			{
				labelTest.transform.localPosition = new Vector3(100f, 130f);
				labelTest.width = 222;
				// This text has no spaces, only a hyphen, so it tests wrapping of one long word at
				// width 222.
				labelTest.text = "Длинныйтекстводнослово-сержант";
			}
			else if(i == 4)
			{
				labelTest.transform.localPosition = new Vector3(100f, 70f);
				labelTest.width = 222;
				labelTest.text = "Длиннослово-сержант";
			}
			else if(i == 5)
			{
				labelTest.transform.localPosition = new Vector3(100f, 0f);
				// Same text as label 4, but 179 wide instead of 222, to compare how the narrower
				// width wraps it.
				labelTest.width = 179;
				labelTest.text = "Длиннослово-сержант";
			}
		}
    }
}
