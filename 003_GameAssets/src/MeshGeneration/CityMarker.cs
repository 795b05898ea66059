using App.Data;
using Game;
using GameAssets;
using UnityEngine;

namespace MeshGeneration
{
	/// <summary>
	/// A city on the globe: a location button with the city's name, kept over the city's point on
	/// the earth as the earth turns, hidden while that point is on the far side. A line joins it to
	/// the marker of the city it is linked to.
	/// </summary>
	public class CityMarker : ComponentBase<CityMarker>
	{
		/// <summary>
		/// The size of every marker; the globe keeps it equal to its zoom.
		/// </summary>
		public static float Scale = 1f;

		private CityInfo city;

		private GameObject earth;

		private CityMarker linked;

		private GameObject content;

		private UISprite button;

		private UISprite notifyIcon;

		private UILabel nameLabel;

		private UISprite line;

		private BoxCollider boxCollider;

		public override void Build()
		{
			content = NGUITools.AddChild(gameObject);
			button = NGUITools.AddSprite(content, MenuSprites.MenuAtlas(), MenuSprites.LocationButtonBlue);
			button.MakePixelPerfect();
			notifyIcon = NGUITools.AddSprite(content, MenuSprites.MenuAtlas(), MenuSprites.IconExclamation);
			notifyIcon.MakePixelPerfect();
			notifyIcon.transform.localPosition = new Vector3(button.width / 2, button.height / 2);
			NGUITools.SetActive(notifyIcon.gameObject, false);
			nameLabel = WidgetFactory.CreateShadowLabelWithStyle(content, Fonts.GetMediumFont());
			nameLabel.pivot = UIWidget.Pivot.Top;
			nameLabel.transform.localPosition = new Vector3(0f, -button.height / 2);
			boxCollider = gameObject.AddComponent<BoxCollider>();
			boxCollider.size = new Vector3(button.width, button.height, 1f);
			ApplyDepth();
		}

		/// <summary>
		/// Shows the city on the given earth.
		/// </summary>
		public void Place(CityInfo city, GameObject earth)
		{
			this.city = city;
			this.earth = earth;
			nameLabel.text = LocalizationManager.Translate(city.GetNameKey());
			LateUpdate();
		}

		/// <summary>
		/// A city that passes the first filter shows as open, otherwise as closed; one that passes
		/// the second gets the notice icon.
		/// </summary>
		public void SetFilters(bool primary, bool secondary)
		{
			button.spriteName = primary ? MenuSprites.LocationButtonBlue : MenuSprites.LocationButtonDisabled;
			NGUITools.SetActive(notifyIcon.gameObject, secondary);
		}

		/// <summary>
		/// Draws a line from this marker to the other one.
		/// </summary>
		public void Link(CityMarker other)
		{
			linked = other;
			if (line == null)
			{
				line = NGUITools.AddSprite(gameObject, CommonSprites.CommonAtlas(), CommonSprites.DividerBackground());
				line.pivot = UIWidget.Pivot.Left;
				line.height = DpiScale.Scale(4);
			}
			LateUpdate();
		}

		/// <summary>
		/// The city's longitude and polar angle on the earth, in degrees (its map position): the
		/// earth's up vector turned by Euler(-y, -x, 0) points at the city.
		/// </summary>
		public Vector2 GetAngles()
		{
			return city.GetMapPosition();
		}

		/// <summary>
		/// Where the globe turns to bring this city to the front.
		/// </summary>
		public Vector2 GetRotationTarget()
		{
			return city.GetMapPosition();
		}

		private Vector3 SurfacePoint()
		{
			Vector2 angles = GetAngles();
			return earth.transform.TransformPoint(Quaternion.Euler(-angles.y, -angles.x, 0f) * Vector3.up);
		}

		private bool FacesViewer()
		{
			return SurfacePoint().z < earth.transform.position.z;
		}

		private void LateUpdate()
		{
			if (city == null || earth == null)
			{
				return;
			}
			Vector3 point = SurfacePoint();
			transform.position = new Vector3(point.x, point.y, transform.position.z);
			transform.localScale = Vector3.one * Scale;
			NGUITools.SetActive(content, FacesViewer());
			boxCollider.enabled = FacesViewer();
			if (line != null)
			{
				bool shown = linked != null && linked.city != null && FacesViewer() && linked.FacesViewer();
				NGUITools.SetActive(line.gameObject, shown);
				if (shown)
				{
					Vector3 delta = transform.InverseTransformPoint(linked.SurfacePoint());
					delta.z = 0f;
					line.width = Mathf.RoundToInt(delta.magnitude);
					line.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
				}
			}
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			if (line != null)
			{
				line.depth = GetDepth();
			}
			button.depth = GetDepth() + 1;
			notifyIcon.depth = GetDepth() + 2;
			nameLabel.depth = GetDepth() + 2;
		}
	}
}
