/*
 * Sets up and owns the NGUI camera rig for screen UI. The constructor clears seven layers, the UI
 * ones among them, from Camera.main's culling mask. It then creates a UIRoot with an orthographic
 * UI camera beneath it and hangs nine side anchors off that camera. Perspective and post cameras
 * are created later on demand, under the same root. The cameras draw at depths 1 to 4 and each
 * clears only depth, so later ones overlay earlier ones. The static hit-test helpers go through
 * the UICamera held in a static field, and they return false or null once Destroy clears it.
 */
using System;


using UnityEngine;
using App;
using Core;

namespace MeshGeneration
{
	public class UiManager
	{
		public enum PerspectiveCameraMode
		{
			Front, 
			Hilighting
		}
		
		public static UiManager Instance;
		private GameObject root;
		private Camera mainCamera;
		private Camera perspectiveCamera;
		private Camera postCamera;
		private Camera postPerspectiveCamera;
		/// <summary>
		/// Static, unlike the cameras, so the static hit-test helpers can reach it without an
		/// instance.
		/// </summary>
		private static UICamera uiCamera;
		private static UIRoot uiRoot;
		private GameObject leftAnchor;
		private GameObject rightAnchor;
		private GameObject bottomAnchor;
		private GameObject topAnchor;
		private GameObject topLeftAnchor;
		private GameObject topRightAnchor;
		private GameObject bottomLeftAnchor;
		private GameObject bottomRightAnchor;
		private GameObject centerAnchor;

		public UiManager()
		{
			// Every screen is built under this UI: the screen size its layouts read is cached here.
			ScreenSize.CacheScreenSize();
			// These layers belong to the UI cameras and helper views; taking them off Camera.main
			// stops the scene camera from rendering objects on them.
			var hiddenLayers = new[]
			{
				GameLayers.GetUILayer(), 
				GameLayers.GetPerspectiveUILayer(), 
				GameLayers.GetPostPerspectiveUILayer(), 
				GameLayers.GetPostPostPerspectiveLayer(), 
				GameLayers.GetEditorOnlyLayer(), 
				GameLayers.GetMenuGameViewLayer(), 
				GameLayers.GetInvisibleLayer()
			};
			
			for (var i = 0; i < hiddenLayers.Length; i++)
			{
				var layer = hiddenLayers[i];
				// Clears one bit per layer. layer & 31 keeps the shift within an int; for example,
				// layer 5 clears bit value 32, and every other bit stays as it was.
				Camera.main.cullingMask = Camera.main.cullingMask & ~(1 << (layer & 31));
			}
			
			this.root = new GameObject("UIRoot");
			var rootComponent = this.root.AddComponent<UIRoot>();
			rootComponent.scalingStyle = UIRoot.Scaling.Flexible;
			rootComponent.minimumHeight = 100;
			rootComponent.maximumHeight = 4000;
			var cameraObject = new GameObject("UICamera");
			this.SetMainCamera(cameraObject.AddComponent<Camera>());
			this.MainCamera().gameObject.layer = GameLayers.GetUILayer();
			// Clearing only depth keeps what Camera.main drew and draws the UI on top; depth 1
			// orders it after cameras of lower depth.
			this.MainCamera().clearFlags = CameraClearFlags.Depth;
			// Renders only the UI layer, the same layer the anchors are placed on.
			this.MainCamera().cullingMask = 1 << GameLayers.GetUILayer();
			this.MainCamera().orthographic = true;
			this.MainCamera().nearClipPlane = -2f;
			this.MainCamera().farClipPlane = 2f;
			this.MainCamera().depth = 1f;
			this.MainCamera().orthographicSize = 1f;
			// Parenting under root means that destroying root later removes this camera and its
			// anchors.
			this.MainCamera().transform.parent = this.root.transform;
			UiManager.SetUiCamera(cameraObject.AddComponent<UICamera>());
			// UIRoot3D is created as a separate object, not under root.
			UiManager.SetUiRoot(new GameObject("UIRoot3D").AddComponent<UIRoot>());
			// CreateAnchor parents to MainCamera, so MainCamera must already be set. Each getter
			// returns the anchor that follows its own side.
			this.SetTopLeftAnchor(this.CreateAnchor(UIAnchor.Side.TopLeft));
			this.SetRightAnchor(this.CreateAnchor(UIAnchor.Side.Right));
			this.SetBottomRightAnchor(this.CreateAnchor(UIAnchor.Side.BottomRight));
			this.SetLeftAnchor(this.CreateAnchor(UIAnchor.Side.Left));
			this.SetBottomAnchor(this.CreateAnchor(UIAnchor.Side.Bottom));
			this.SetBottomLeftAnchor(this.CreateAnchor(UIAnchor.Side.BottomLeft));
			this.SetCenterAnchor(this.CreateAnchor(UIAnchor.Side.Center));
			this.SetTopAnchor(this.CreateAnchor(UIAnchor.Side.Top));
			this.SetTopRightAnchor(this.CreateAnchor(UIAnchor.Side.TopRight));
		}
		
		public Camera MainCamera()
		{
			return this.mainCamera;
		}
		
		private void SetMainCamera(Camera camera)
		{
			this.mainCamera = camera;
		}
		
		public Camera PerspectiveCamera()
		{
			return this.perspectiveCamera;
		}
		
		private void SetPerspectiveCamera(Camera camera)
		{
			this.perspectiveCamera = camera;
		}
		
		public Camera PostCamera()
		{
			return this.postCamera;
		}
		
		private void SetPostCamera(Camera camera)
		{
			this.postCamera = camera;
		}
		
		public Camera PostPerspectiveCamera()
		{
			return this.postPerspectiveCamera;
		}
		
		private void SetPostPerspectiveCamera(Camera camera)
		{
			this.postPerspectiveCamera = camera;
		}
		
		public static UICamera UiCamera()
		{
			return UiManager.uiCamera;
		}
		
		private static void SetUiCamera(UICamera camera)
		{
			UiManager.uiCamera = camera;
		}
		
		public static UIRoot UiRoot()
		{
			return UiManager.uiRoot;
		}
		
		private static void SetUiRoot(UIRoot rootComponent)
		{
			UiManager.uiRoot = rootComponent;
		}
		
		public GameObject LeftAnchor()
		{
			return this.leftAnchor;
		}
		
		private void SetLeftAnchor(GameObject anchor)
		{
			this.leftAnchor = anchor;
		}
		
		public GameObject RightAnchor()
		{
			return this.rightAnchor;
		}
		
		private void SetRightAnchor(GameObject anchor)
		{
			this.rightAnchor = anchor;
		}
		
		public GameObject BottomAnchor()
		{
			return this.bottomAnchor;
		}
		
		private void SetBottomAnchor(GameObject anchor)
		{
			this.bottomAnchor = anchor;
		}
		
		public GameObject TopAnchor()
		{
			return this.topAnchor;
		}
		
		private void SetTopAnchor(GameObject anchor)
		{
			this.topAnchor = anchor;
		}
		
		public GameObject TopLeftAnchor()
		{
			return this.topLeftAnchor;
		}
		
		private void SetTopLeftAnchor(GameObject anchor)
		{
			this.topLeftAnchor = anchor;
		}
		
		public GameObject TopRightAnchor()
		{
			return this.topRightAnchor;
		}
		
		private void SetTopRightAnchor(GameObject anchor)
		{
			this.topRightAnchor = anchor;
		}
		
		public GameObject BottomLeftAnchor()
		{
			return this.bottomLeftAnchor;
		}
		
		private void SetBottomLeftAnchor(GameObject anchor)
		{
			this.bottomLeftAnchor = anchor;
		}
		
		public GameObject BottomRightAnchor()
		{
			return this.bottomRightAnchor;
		}
		
		private void SetBottomRightAnchor(GameObject anchor)
		{
			this.bottomRightAnchor = anchor;
		}
		
		public GameObject CenterAnchor()
		{
			return this.centerAnchor;
		}
		
		private void SetCenterAnchor(GameObject anchor)
		{
			this.centerAnchor = anchor;
		}
		
		public void CreatePerspectiveCamera(PerspectiveCameraMode mode = PerspectiveCameraMode.Front)
		{
			// Only one perspective camera is created; later calls return early, whatever mode they
			// pass.
			if (this.PerspectiveCamera() != null)
			{
				return;
			}
			
			// With a 30 degree vertical field of view, the half-angle of 15 degrees is PI/12. At
			// this distance in Front mode the view spans Screen.height root-space units, so one
			// pixel maps to one unit. For example, a height of 1080 gives 540 / 0.2679, about
			// 2015.4. Hilighting divides by 2.4 instead, giving about 1679.5. The view then spans
			// 900 units, so content appears 1.2 times larger.
			var distance = Screen.height / ((mode != PerspectiveCameraMode.Front) ? 2.4f : 2f) / Mathf.Tan(Mathf.PI / 12f);
			// Front looks straight on; Hilighting raises the camera to look down by the configured
			// minimum pitch, converted from degrees to radians.
			var pitch = (mode != PerspectiveCameraMode.Front) ? (GameConfig.HighlightMinPitchAngle() * Mathf.Deg2Rad) : 0f;
			// Splitting the distance by sin and cos keeps the camera exactly distance away from
			// the root origin at any pitch; at pitch 0, height is 0 and depth equals distance.
			var height = distance * Mathf.Sin(pitch);
			var depth = distance * Mathf.Cos(pitch);
			var cameraObject = new GameObject("PerspectiveUICamera");
			this.SetPerspectiveCamera(cameraObject.AddComponent<Camera>());
			this.PerspectiveCamera().gameObject.layer = GameLayers.GetPerspectiveUILayer();
			this.PerspectiveCamera().clearFlags = CameraClearFlags.Depth;
			this.PerspectiveCamera().cullingMask = 1 << GameLayers.GetPerspectiveUILayer();
			this.PerspectiveCamera().orthographic = false;
			this.PerspectiveCamera().fieldOfView = 30f;
			this.PerspectiveCamera().nearClipPlane = 0.3f;
			// The far plane sits at distance, which is where the root origin lies along the view,
			// so content behind that point is clipped.
			this.PerspectiveCamera().farClipPlane = distance;
			this.PerspectiveCamera().depth = 2f;
			this.PerspectiveCamera().transform.parent = this.root.transform;
			this.PerspectiveCamera().transform.localPosition = new Vector3(0f, height, -depth);
			this.PerspectiveCamera().transform.localScale = Vector3.one;
			// Looking along the negative of its own position aims the camera at the root origin.
			this.PerspectiveCamera().transform.localRotation = Quaternion.LookRotation(-this.PerspectiveCamera().transform.localPosition);
		}
		
		/// <summary>
		/// Fourth Camera
		/// </summary>
		public void CreatePostCamera()
		{
			if (this.PostCamera() != null)
			{
				return;
			}
			
			var cameraObject = new GameObject("PostPerspectiveUICamera");
			this.SetPostCamera(cameraObject.AddComponent<Camera>());
			// Renders the post-perspective UI layer orthographically, with the same clip range and
			// size as the main UI camera, above the perspective camera at depth 2.
			this.PostCamera().gameObject.layer = GameLayers.GetPostPerspectiveUILayer();
			this.PostCamera().clearFlags = CameraClearFlags.Depth;
			this.PostCamera().cullingMask = 1 << GameLayers.GetPostPerspectiveUILayer();
			this.PostCamera().orthographic = true;
			this.PostCamera().nearClipPlane = -2f;
			this.PostCamera().farClipPlane = 2f;
			this.PostCamera().depth = 3f;
			this.PostCamera().orthographicSize = 1f;
			this.PostCamera().transform.parent = this.root.transform;
			// Adding UICamera lets NGUI deliver input events to widgets on this layer; this
			// instance is not stored in the static field.
			cameraObject.AddComponent<UICamera>();
		}
		
		/// <summary>
		/// Fifth Camera.
		/// </summary>
		public void CreatePostPerspectiveCamera(PerspectiveCameraMode mode = PerspectiveCameraMode.Front)
		{
			if (this.PostPerspectiveCamera() != null)
			{
				return;
			}
			
			// Same distance and pitch derivation as CreatePerspectiveCamera, so both perspective
			// cameras frame the same view for the same mode.
			var distance = Screen.height / ((mode != PerspectiveCameraMode.Front) ? 2.4f : 2f) / Mathf.Tan(Mathf.PI / 12f);
			var pitch = (mode != PerspectiveCameraMode.Front) ? (GameConfig.HighlightMinPitchAngle() * Mathf.Deg2Rad) : 0f;
			var height = distance * Mathf.Sin(pitch);
			var depth = distance * Mathf.Cos(pitch);
			var cameraObject = new GameObject("PostPostPerspectiveCamera");
			this.SetPostPerspectiveCamera(cameraObject.AddComponent<Camera>());
			this.PostPerspectiveCamera().gameObject.layer = GameLayers.GetPostPostPerspectiveLayer();
			this.PostPerspectiveCamera().clearFlags = CameraClearFlags.Depth;
			this.PostPerspectiveCamera().cullingMask = 1 << GameLayers.GetPostPostPerspectiveLayer();
			this.PostPerspectiveCamera().orthographic = false;
			this.PostPerspectiveCamera().fieldOfView = 30f;
			this.PostPerspectiveCamera().nearClipPlane = 0.3f;
			this.PostPerspectiveCamera().farClipPlane = distance;
			this.PostPerspectiveCamera().depth = 4f;
			this.PostPerspectiveCamera().transform.parent = this.root.transform;
			this.PostPerspectiveCamera().transform.localPosition = new Vector3(0f, height, -depth);
			this.PostPerspectiveCamera().transform.localScale = Vector3.one;
			this.PostPerspectiveCamera().transform.localRotation = Quaternion.LookRotation(-this.PostPerspectiveCamera().transform.localPosition);
		}
		
		private GameObject CreateAnchor(UIAnchor.Side side)
		{
			// NGUITools.AddChild creates a child object carrying a UIAnchor; the component is
			// fetched back to configure it.
			var anchorObject = NGUITools.AddChild<UIAnchor>(this.MainCamera().gameObject).gameObject;
			var anchor = anchorObject.GetComponent<UIAnchor>();
			// Names the object after the enum member; for example, Side.TopLeft gives "TopLeft".
			anchorObject.name = side.ToString();
			anchorObject.layer = GameLayers.GetUILayer();
			// The anchor positions itself against this camera's view on the given side.
			anchor.uiCamera = this.MainCamera();
			anchor.side = side;
			
			return anchorObject;
		}
		
		public bool IsDestroyed()
		{
			// Unity's overloaded null check also reports true if root was destroyed by other code.
			return this.root == null;
		}
		
		public void Destroy()
		{
			// Destroying root also destroys its children: the main camera with its anchors, and
			// any perspective or post camera.
			this.SetMainCamera(null);
			// Clearing the static UICamera makes the hit-test helpers return false or null from
			// now on.
			UiManager.SetUiCamera(null);
			this.SetTopLeftAnchor(null);
			this.SetRightAnchor(null);
			this.SetBottomRightAnchor(null);
			this.SetLeftAnchor(null);
			this.SetBottomAnchor(null);
			this.SetBottomLeftAnchor(null);
			this.SetCenterAnchor(null);
			this.SetTopAnchor(null);
			this.SetTopRightAnchor(null);
			UnityEngine.Object.Destroy(this.root);
			this.root = null;
		}
		
		public static bool IsMouseOverUi()
		{
			return UiManager.IsPointOverUi(Input.mousePosition);
		}
		
		public static bool IsPointOverUi(Vector2 screenPoint)
		{
			// Without a UI camera, for instance after Destroy, nothing counts as over the UI.
			if (UiManager.UiCamera() == null)
			{
				return false;
			}
			
			var camera = UiManager.UiCamera().camera;
			var ray = camera.ScreenPointToRay(screenPoint);
			
			// Hits anything on either the UI or the post-perspective UI layer. For two different
			// layers the XOR mask equals their OR; for example, layers 5 and 8 give 32 ^ 256 =
			// 288.
			var hits = Physics.RaycastAll(
				ray, 
				float.PositiveInfinity, 
				(1 << GameLayers.GetUILayer()) ^ (1 << GameLayers.GetPostPerspectiveUILayer()));
			
			return hits != null && hits.Length > 0;
		}
		
		public static GameObject GetTopHitObject(Vector2 screenPoint)
		{
			if (UiManager.UiCamera() == null)
			{
				return null;
			}
			
			var camera = UiManager.UiCamera().camera;
			var ray = camera.ScreenPointToRay(screenPoint);
			// Only the UI layer is tested here, unlike IsPointOverUi.
			var hits = Physics.RaycastAll(ray, float.PositiveInfinity, 1 << GameLayers.GetUILayer());
			RaycastHit? closest = null;
			
			// Keeps the hit with the smallest distance, and ties keep the earlier one; for
			// example, distances 3, 1, 1 select the second hit.
			for (var i = 0; i < hits.Length; i++)
			{
				var hit = hits[i];
				
				if (closest != null)
				{
					var best = closest.Value;
					
					if (best.distance <= hit.distance)
					{
						continue;
					}
				}
				
				closest = hit;
			}
			
			if (closest != null)
			{
				return closest.Value.collider.gameObject;
			}
			
			return null;
		}
		
		public static bool IsObjectUnderPoint(GameObject target, Vector2 screenPoint, bool firstHitOnly = false)
		{
			if (UiManager.UiCamera() == null)
			{
				return false;
			}
			
			var camera = UiManager.UiCamera().camera;
			var ray = camera.ScreenPointToRay(screenPoint);
			// The ray is limited to 100 units and to the UI layer.
			var hits = Physics.RaycastAll(ray, 100f, 1 << GameLayers.GetUILayer());
			
			for (var i = 0; i < hits.Length; i++)
			{
				var hit = hits[i];
				// Walks up from the hit collider through its parents, so a hit on any descendant
				// of target counts as target.
				var current = hit.collider.transform;
				
				while (current != null)
				{
					if (current.gameObject == target)
					{
						return true;
					}
					
					current = current.parent;
				}
				
				// With firstHitOnly set, only the first entry of the hits array is examined.
				if (firstHitOnly)
				{
					break;
				}
			}
			
			return false;
		}
	}
}
