/*
 * Keeps an arrow sprite at the screen edge, pointing toward a world position that is off screen.
 * PointToWorld projects the target through the given camera, intersects the segment from the
 * screen centre to that point with the screen rectangle, places the arrow at the crossing and
 * turns it outward. The arrow is hidden when the point is on screen or no crossing is found.
 * Initialize must run first, since every other method uses the sprite it creates.
 */
using App;
using UnityEngine;

namespace GameAssets
{
	public class WorldScreenPointer : ComponentBase<WorldScreenPointer>
	{
		/// <summary>
		/// 屏幕内的指针
		/// </summary>
		private UISprite mArrowSprite;

		public override void Initialize()
		{
			base.name = "WorldScreenPointer";
			SetDepth(25);

			mArrowSprite = NGUITools.AddWidget<UISprite>(base.gameObject);
			mArrowSprite.name = "WorldScreenPointer_Sprite";
			mArrowSprite.type = UIBasicSprite.Type.Simple;
			mArrowSprite.pivot = UIWidget.Pivot.Right;
			mArrowSprite.atlas = FightUiSprites.FightUiAtlas();
			mArrowSprite.spriteName = FightUiSprites.UnitOffscreenArrow;
			mArrowSprite.transform.localPosition = Vector3.zero;
			mArrowSprite.MakePixelPerfect();

			// The arrow stays hidden until PointToWorld finds an off-screen target.
			NGUITools.SetActive(mArrowSprite.gameObject, false);
		}
		private bool IsPointerVisible()
		{
			return mArrowSprite.gameObject.activeSelf;
		}
		private void SetPointerVisible(bool isActive)
		{
			// Only a real change calls NGUITools.SetActive.
			if (mArrowSprite.gameObject.activeSelf != isActive)
			{
				NGUITools.SetActive(mArrowSprite.gameObject, isActive);
			}
		}
		public void Hide()
		{
			SetPointerVisible(false);
		}
		public Color GetColor()
		{
			return mArrowSprite.color;
		}
		public void SetColor(Color color)
		{
			mArrowSprite.color = color;
		}
		public void PointToWorld(Camera camera, Vector3 targetLocation)
		{
			Vector2 screenCenter = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);
			Vector3 screenPoint = camera.WorldToScreenPoint(targetLocation);
			// For a target behind the camera (z not positive), the whole projected point is
			// negated before the edge test.
			if (screenPoint.z <= 0.0f)
			{
				screenPoint *= -1.0f;
			}

			Rect borderRect = new Rect(0, 0, Screen.width, Screen.height);
			Vector2 edgePoint = default(Vector2);
			if (!borderRect.Contains(screenPoint))
			{
				if (GeometryUtils.RectSegmentIntersection(borderRect, screenCenter, screenPoint, out edgePoint))
				{
					SetPointerVisible(true);

					mArrowSprite.transform.localPosition = edgePoint;
					
					// 57.29578 is 180/π, so the signed angle from the +x axis is converted into
					// the degrees Quaternion.Euler expects.
					float angle = GeometryUtils.SignedAngle2D(
						new Vector2(1, 0), 
						(edgePoint - screenCenter).normalized
					) * 57.29578f;

					mArrowSprite.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
				}
				else
				{
					SetPointerVisible(false);
				}
			}
			else
			{
				SetPointerVisible(false);
			}
		}
	}
}
