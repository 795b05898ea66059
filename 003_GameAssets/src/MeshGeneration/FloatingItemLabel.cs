/*
 * Animates an item icon, with an optional count label, flying over two seconds from a point above
 * a world position to a screen position while fading out, then destroys it. Show builds the
 * widgets and starts the tween, and Animate recomputes the path on each update.
 */
using System;
using UnityEngine;
using GameAssets;
using App;
using Game;

namespace MeshGeneration
{
	public class FloatingItemLabel:ComponentBase<FloatingItemLabel>
	{
		Vector3 startWorldPosition;
		Vector3 targetScreenPosition;
		UISprite iconSprite;
		UILabel countLabel;
		public FloatingItemLabel()
		{
		}

		public FloatingItemLabel Show(Vector3 worldPosition,Vector3 targetPosition,ItemInfo item,int count)
		{
			startWorldPosition = worldPosition;
			targetScreenPosition = targetPosition;
			int iconSize = DpiScale.Scale(0x39);
			iconSprite = NGUITools.AddSprite(base.gameObject,ItemSprites.ItemAtlas(),item.Icon);
			iconSprite.width = iconSize;
			iconSprite.height = iconSize;
			// A count of 1 or less shows only the icon, and Animate then skips the label.
			if(count > 1)
			{
				countLabel = WidgetFactory.CreateLabel(base.gameObject);
				Fonts.ApplyTo(countLabel,Fonts.GetLargeFont());
				countLabel.pivot = UIWidget.Pivot.Center;
				countLabel.transform.localPosition = Vector3.zero;
				countLabel.text = count.ToString();
			}
			Tween.Create(this,2,0,1).OnUpdate(new Action<Tween>(Animate)).OnComplete(new Action(OnComplete));
			return this;
		}

		void Animate(Tween tween)
		{
			if(this == null)
			{
				return;
			}
			// The start point is reprojected on every update, so it follows camera movement. Both
			// ends are shifted to be relative to the screen centre.
			Vector3 from = Camera.main.WorldToScreenPoint(startWorldPosition + new Vector3(0,1.6f,0)) - new Vector3(Screen.width * 0.5f,Screen.height * 0.5f,0);
			Vector3 to = targetScreenPosition - new Vector3(Screen.width * 0.5f,Screen.height * 0.5f,0);
			// x follows a ramp of the tween value while y follows it linearly, so the path curves
			// instead of running straight.
			base.transform.localPosition = new Vector3(Mathf.Lerp(from.x,to.x,new QuadraticRamp(0,0,0.5f,0.1f,1,1).Evaluate(tween.CurrentValue)),Mathf.Lerp(from.y,to.y,tween.CurrentValue),0);
			float alpha = 1 - tween.CurrentValue;
			iconSprite.alpha = alpha;
			if(countLabel != null)
			{
				countLabel.alpha = alpha;
			}
		}

		void OnComplete()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
