/*
 * Shows a globe mesh with city markers. Dragging turns it and it coasts after release, pinching
 * zooms it, and clicking or selecting a city turns it automatically toward that city. Build
 * creates the marker parent and the earth, so it must run before LoadCities, which places one
 * marker per city and links markers along secondary links. Each FixedUpdate reads gestures,
 * updates the shared rotation through Rotate, then refreshes layout and marker depth order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameAssets;
using App;
using Core;
using Game;

namespace MeshGeneration
{
	public class GlobeView : ComponentBase<GlobeView>
	{
		private const float RotationSpeed = 20f;

		private const float DragSensitivity = 0.4f;

		private const float MinLatitude = -50f;

		private const float MaxLatitude = 70f;

		private const float Inertia = 0.85f;

		/// <summary>
		/// Degrees per pixel, read from the screen size once at construction. Dragging the full
		/// screen height turns 120 × 0.4 = 48°, and the full width turns 360 × 0.4 = 144°.
		/// </summary>
		private readonly float verticalDragFactor = 1f / (float)Screen.height * 120f * DragSensitivity;

		private readonly float horizontalDragFactor = 1f / (float)Screen.width * 360f * DragSensitivity;

		/// <summary>
		/// x is the spin in degrees, which Rotate keeps in [0, 360). y is the tilt, clamped to
		/// [MinLatitude, MaxLatitude].
		/// </summary>
		private Vector2 rotation = Vector2.zero;

		private Vector2 rotationStart;

		private Vector2 dragVelocity = Vector2.zero;

		private Vector2 rotationTarget;

		private readonly EmptyGeometryBase rotationTween = new EmptyGeometryBase();

		private readonly List<CityMarker> markers = new List<CityMarker>();

		private float pinchStartScale = 1f;

		private float scale = 1f;

		private GameObject planetContainer;

		/// <summary>
		/// Null until LoadCities runs, which SortMarkers checks. It holds the same markers as
		/// markers, reordered by depth each tick.
		/// </summary>
		private List<CityMarker> sortedMarkers;

		public PaddedLabel BackButton;

		private GameObject earth;

		private GameObject top;

		private Func<string, bool> primaryFilter;

		private Func<string, bool> secondaryFilter;

		private Action<CityInfo> citySelected;

		private Action<CityInfo> cityActivated;

		public void AddCitySelected(Action<CityInfo> handler)
		{
			this.citySelected = (Action<CityInfo>)Delegate.Combine(this.citySelected, handler);
		}

		public void RemoveCitySelected(Action<CityInfo> handler)
		{
			this.citySelected = (Action<CityInfo>)Delegate.Remove(this.citySelected, handler);
		}

		public void AddCityActivated(Action<CityInfo> handler)
		{
			this.cityActivated = (Action<CityInfo>)Delegate.Combine(this.cityActivated, handler);
		}

		public void RemoveCityActivated(Action<CityInfo> handler)
		{
			this.cityActivated = (Action<CityInfo>)Delegate.Remove(this.cityActivated, handler);
		}

		public override void Build()
		{
			this.top = new GameObject("top");
			this.top.layer = GameLayers.GetPostPerspectiveUILayer();
			this.top.transform.parent = base.transform;
			this.top.transform.localPosition = Vector3.zero;
			this.top.transform.localScale = Vector3.one;
			this.top.transform.localRotation = Quaternion.identity;
			this.BackButton = WidgetFactory.CreateIconButton(base.gameObject);
			this.BackButton.GetFrameSprite().spriteName = CommonSprites.WindowHeaderDark();
			this.BackButton.GetFrameSprite().height = DpiScale.Scale(80);
			this.BackButton.transform.localPosition = new Vector3(-(float)Screen.width / 2f, -(float)Screen.height) + WidgetFactory.topRightOffset;
			((IDepthable)this.BackButton).SetDepth(50);
			NGUITools.SetLayer(this.BackButton.gameObject, GameLayers.GetPostPerspectiveUILayer());
			this.CreatePlanet();
			this.LayoutEdit += new Action(this.UpdateLayout);
		}

		private void CreatePlanet()
		{
			this.planetContainer = GameObjectUtils.CreateChild(base.gameObject, "_planetContainer");
			this.earth = (GameObject)UnityEngine.Object.Instantiate(BundleLoader.Load<GameObject>("CityMesh/earth"));
			NGUITools.SetLayer(this.earth, GameLayers.GetPerspectiveUILayer());
			this.earth.transform.parent = this.planetContainer.transform;
			this.earth.transform.localPosition = new Vector3(0f, (float)Screen.height / -2f, -2f);
			this.UpdateLayout();
		}

		private void UpdateLayout()
		{
			// Earth size follows screen height and pinch scale: at 1080 px and scale 1 it is 1080
			// × 0.9 × 1.5 = 1458.
			this.earth.transform.localScale = Vector3.one * (float)Screen.height * 0.9f * 1.5f * this.scale;
			// Tilt and vertical offset are curves over the current scale, times tunable factors,
			// so zooming also tilts and moves the planet.
			this.planetContainer.transform.localRotation = Quaternion.Euler(ParametersBook.GetCurve("globe.rotationX").Evaluate(this.scale) * ParametersBook.GetFloat("globe.rotationXK", 0f), 0f, 0f);
			this.planetContainer.transform.localPosition = new Vector3(0f, ParametersBook.GetCurve("globe.positionY").Evaluate(this.scale) * ParametersBook.GetFloat("globe.positionYK", 0f), 0f);
		}

		public void ClearMarkers()
		{
			foreach (CityMarker current in this.markers)
			{
				current.RemoveClickHandler(new Action<CityMarker>(this.OnMarkerClicked));
				UnityEngine.Object.Destroy(current.gameObject);
			}
			this.markers.Clear();
		}

		public void SelectCity(CityInfo city)
		{
			// Passes no completion action, so unlike a marker click this raises neither
			// citySelected nor cityActivated.
			this.RotateTo(city.GetMapPosition(), null);
		}

		private void RotateTo(Vector2 target, Action onComplete)
		{
			Vector2 from = this.rotation;
			Vector2 to = new Vector2(target.x, 90f - target.y);
			// Each axis delta is the signed angle between the unit direction vectors of the
			// current and target angles, converted from radians to degrees. It is not a
			// subtraction of raw values across the 0/360 wrap.
			Vector2 delta = new Vector2(GeometryUtils.SignedAngle2D(new Vector2(Mathf.Cos(from.x * Mathf.Deg2Rad), Mathf.Sin(from.x * Mathf.Deg2Rad)), new Vector2(Mathf.Cos(to.x * Mathf.Deg2Rad), Mathf.Sin(to.x * Mathf.Deg2Rad))) * 57.29578f, GeometryUtils.SignedAngle2D(new Vector2(Mathf.Cos(from.y * Mathf.Deg2Rad), Mathf.Sin(from.y * Mathf.Deg2Rad)), new Vector2(Mathf.Cos(to.y * Mathf.Deg2Rad), Mathf.Sin(to.y * Mathf.Deg2Rad))) * 57.29578f);
			this.rotationStart = from;
			this.rotationTarget = from + delta;
			// Only the end point is clamped; the unclamped delta still sets the tween duration
			// below.
			if (this.rotationTarget.y < MinLatitude)
			{
				this.rotationTarget.y = MinLatitude;
			}
			if (this.rotationTarget.y > MaxLatitude)
			{
				this.rotationTarget.y = MaxLatitude;
			}
			// Duration is the turn size over RotationSpeed, so a 60° turn takes 3 seconds. The
			// eased value from 0 to 1 drives OnRotationStep, and onComplete runs when the tween
			// completes.
			Tween.Prepare(this.rotationTween, delta.magnitude / RotationSpeed, 0f, 1f).OnUpdate(new Action<Tween>(this.OnRotationStep)).OnComplete(new Action<Tween>(tween => this.OnRotationComplete(tween, onComplete))).SetEase(new Tween.EaseFunction(Tween.EaseInOutCubic));
		}

		private void OnRotationStep(Tween tween)
		{
			this.rotation = Vector2.Lerp(this.rotationStart, this.rotationTarget, tween.CurrentValue);
			this.Rotate(Vector2.zero);
		}

		private void OnRotationComplete(Tween tween, Action onComplete)
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}

		private void StopRotation()
		{
			Tween.Kill(this.rotationTween, false);
		}

		/// <summary>
		/// Existing markers are kept, so call ClearMarkers first to replace them. The filters are
		/// stored for ApplyFilters, which therefore needs LoadCities to have run.
		/// </summary>
		public void LoadCities(bool showAll, Func<string, bool> primaryFilter, Func<string, bool> secondaryFilter)
		{
			this.primaryFilter = primaryFilter;
			this.secondaryFilter = secondaryFilter;
			Dictionary<CityInfo, CityMarker> markerByCity = new Dictionary<CityInfo, CityMarker>();
			this.sortedMarkers = new List<CityMarker>();
			List<CityInfo> cities = new List<CityInfo>();
			if (showAll)
			{
				cities = CityBook.Instance().Items;
			}
			else
			{
				// Walks the chain of primary links from the start city until a city has none.
				for (CityInfo cityInfo = CityBook.Instance().StartCity(); cityInfo != null; cityInfo = cityInfo.GetPrimaryLink())
				{
					cities.Add(cityInfo);
				}
			}
			foreach (CityInfo city in cities)
			{
				CityMarker marker = ComponentBase<CityMarker>.CreateInOwnPanel(this.top);
				marker.Place(city, this.earth);
				marker.SetFilters(primaryFilter(city.Type), secondaryFilter(city.Type));
				marker.TagObject = city;
				marker.AddClickHandler(new Action<CityMarker>(this.OnMarkerClicked));
				this.markers.Add(marker);
				markerByCity[city] = marker;
				this.sortedMarkers.Add(marker);
			}
			// A second pass is needed because a secondary link may point to a city created later
			// in the list. Links to cities without markers are skipped.
			foreach (CityInfo city in cities)
			{
				if (city.GetSecondaryLink() != null && markerByCity.ContainsKey(city.GetSecondaryLink()))
				{
					markerByCity[city].Link(markerByCity[city.GetSecondaryLink()]);
				}
			}
		}

		private void SortMarkers()
		{
			if (this.sortedMarkers != null)
			{
				SequenceOps.InsertionSort<CityMarker>(this.sortedMarkers, new Comparison<CityMarker>(this.CompareDepth));
				int i = 0;
				int count = this.sortedMarkers.Count;
				while (i < count)
				{
					this.sortedMarkers[i].SetDepth(i);
					i++;
				}
			}
		}

		private int CompareDepth(CityMarker first, CityMarker second)
		{
			// Each marker's angles turn the unit up vector onto the sphere, and the earth's
			// transform moves that point into world space. Only the world z of the two points is
			// compared.
			Vector3 firstPoint = this.earth.transform.TransformPoint(Quaternion.Euler(-first.GetAngles().y, -first.GetAngles().x, 0f) * new Vector3(0f, 1f));
			Vector3 secondPoint = this.earth.transform.TransformPoint(Quaternion.Euler(-second.GetAngles().y, -second.GetAngles().x, 0f) * new Vector3(0f, 1f));
			// The marker with larger z sorts first and gets a lower depth: z 0.5 against 0.3 gives
			// (0.3 − 0.5) × 100 = −20. Gaps under 0.01 truncate to 0 and count as equal.
			return (int)((secondPoint.z - firstPoint.z) * 100f);
		}

		public void ApplyFilters()
		{
			foreach (CityMarker current in this.markers)
			{
				string type = ((CityInfo)current.TagObject).Type;
				current.SetFilters(this.primaryFilter(type), this.secondaryFilter(type));
			}
		}

		private void OnMarkerClicked(CityMarker marker)
		{
			// cityActivated fires at once on click; citySelected fires only after the globe
			// finishes turning to the marker.
			if (this.cityActivated != null)
			{
				this.cityActivated((CityInfo)marker.TagObject);
			}
			this.RotateTo(marker.GetRotationTarget(), new Action(() =>
			{
				if (this.citySelected != null)
				{
					this.citySelected((CityInfo)marker.TagObject);
				}
			}));
		}

		protected void FixedUpdate()
		{
			GestureState gestures = GesturesHandler.Instance.Gesture;
			bool canRotate = true;
			// While the tween runs, a press stops it and lets this tick's drag apply. Without a
			// press, drag and coasting are skipped.
			if (Tween.IsRunning(this.rotationTween))
			{
				if (gestures.Pressed)
				{
					this.StopRotation();
				}
				else
				{
					canRotate = false;
				}
			}
			if (canRotate)
			{
				if (gestures.DragActive)
				{
					this.dragVelocity.x = gestures.DragDelta.x * this.horizontalDragFactor;
					this.dragVelocity.y = gestures.DragDelta.y * this.verticalDragFactor;
					this.Rotate(this.dragVelocity);
				}
				else
				{
					// Each component decays by Inertia per tick until it is at most 0.01, e.g. 2 →
					// 1.7 → 1.445. A step is applied only while its length exceeds 0.1.
					Vector2 step = Vector2.zero;
					if (Mathf.Abs(this.dragVelocity.x) > 0.01f)
					{
						step.x = this.dragVelocity.x;
						this.dragVelocity.x *= Inertia;
					}
					if (Mathf.Abs(this.dragVelocity.y) > 0.01f)
					{
						step.y = this.dragVelocity.y;
						this.dragVelocity.y *= Inertia;
					}
					if (step.sqrMagnitude > 0.01f)
					{
						this.Rotate(step);
					}
				}
			}
			// The pinch factor multiplies the scale saved when the pinch started. The result is
			// clamped to the tuned range and shared with all markers through CityMarker.Scale.
			if (GesturesHandler.Instance.Pinch.Started)
			{
				this.pinchStartScale = this.scale;
			}
			else
			{
				if (GesturesHandler.Instance.Pinch.Scale != null)
				{
					this.scale = Mathf.Clamp(this.pinchStartScale * GesturesHandler.Instance.Pinch.Scale.Value, ParametersBook.GetFloat("globe.minScale", 0f), ParametersBook.GetFloat("globe.maxScale", 0f));
					CityMarker.Scale = this.scale;
				}
			}
			this.UpdateLayout();
			this.SortMarkers();
		}

		private void Rotate(Vector2 step)
		{
			// Does nothing until the earth exists, so tween steps or ticks before CreatePlanet
			// leave rotation unchanged.
			if (!(this.earth == null))
			{
				// Dividing by scale makes drags turn less when zoomed in: at scale 2, a 10° step
				// becomes 5°.
				step *= 1f / this.scale;
				this.rotation.x -= step.x;
				this.rotation.y -= step.y;
				if (this.rotation.x < 0f)
				{
					this.rotation.x = this.rotation.x + 360f;
				}
				if (this.rotation.x >= 360f)
				{
					this.rotation.x = this.rotation.x - 360f;
				}
				if (this.rotation.y < MinLatitude)
				{
					this.rotation.y = MinLatitude;
				}
				if (this.rotation.y > MaxLatitude)
				{
					this.rotation.y = MaxLatitude;
				}
				// Rebuilt from identity on each call: first a tilt about the left axis, then a
				// spin about the earth's own up axis, since Transform.Rotate defaults to local
				// space.
				this.earth.transform.localRotation = Quaternion.identity;
				this.earth.transform.Rotate(Vector3.left, this.rotation.y);
				this.earth.transform.Rotate(Vector3.up, this.rotation.x);
			}
		}

		public bool IsVisible()
		{
			return base.gameObject.activeSelf;
		}

		public void SetVisible(bool visible)
		{
			NGUITools.SetActive(base.gameObject, visible);
		}
	}
}
