/*
 * Streams small health-icon particles between two transforms. Roughly every 0.1 seconds it emits a
 * burst of six, stops after eleven bursts and destroys itself two seconds later. Each particle's
 * age, divided by the configured lifetime, samples ParametersBook curves for its place along the
 * path, its height, spiral radius and angle. SetEndpoints must be called right after AddComponent,
 * since Start's first Act already positions particles from both transforms.
 */
using System.Collections.Generic;
using GameAssets;
using UnityEngine;

public class TreatmentHealerFx : MonoBehaviour {
	
	private UIAtlas atlas;
	private Material atlasMaterial;
	private Transform target;
	private Transform from;
	
	private AnimationCurve curveX;
	private AnimationCurve curveY;
	private AnimationCurve curveW;
	private AnimationCurve curveAngle;

	private float particleLiveTime;
	private float timePosition = 0f;
	
	private bool finished = false;
	private int numParticleEmms = 0;
	
	private float particleFrequency = 1f; //частота эмиссии
	
	List<TreatmentHealerParticle> particleList = new List<TreatmentHealerParticle>();
	
	public TreatmentHealerFx SetEndpoints(Transform t, Transform f) {
		target = t;
		from = f;
		return this;
	}
	
	void Awake() {
		name = "TreatmentHealerFx";
		atlas = FightUiSprites.FightUiAtlas();
		atlasMaterial = new Material(atlas.spriteMaterial);
		
		curveX = ParametersBook.GetCurve("treatment.healer.curveX");
		curveY = ParametersBook.GetCurve("treatment.healer.curveY");
		curveW = ParametersBook.GetCurve("treatment.healer.curveWidth");
		curveAngle = ParametersBook.GetCurve("treatment.healer.angle");
		particleLiveTime = ParametersBook.GetFloat("treatment.healer.duration", 0f);
	}
	
	void Start() {
		Act();
	}
	
	void OnDestroy() {
	}
	
	void Update() {
		Act();
	}
	
	void Act() {
		//эмиссия частиц
		if (!finished) {
			// Starting at 1 makes the first call emit at once; after each burst the counter
			// restarts at 0, so at most one burst fires per frame.
			particleFrequency += Time.deltaTime / 0.1f;
			if (particleFrequency > 1f) {
				particleFrequency = 0f;
				for (int i = 0; i < 6; i++) {
					EmitParticle();
				}
				numParticleEmms++;
				// The eleventh burst (66 particles in all) ends emission.
				if (numParticleEmms > 10) {
					finished = true;
					Destroy(gameObject, 2f);
				}
			}
		}
		
		for (int i = particleList.Count - 1; i >= 0; i--) {
			TreatmentHealerParticle par = particleList[i];
			float t = par.LiveTime / particleLiveTime;
			
			Vector3 direction = (from.transform.position - target.transform.position);
			Vector3 normalCW = new Vector3(-direction.z, 0f, direction.x);
			Vector3 normalV = normalCW.normalized;
			
			Vector3 d = GetPosition(t + 0.01f) - GetPosition(t);
			Vector3 tangent = d.normalized;
			Vector3 binormal = Vector3.Cross(tangent, normalV).normalized;
			
			// Each list index shifts the phase by π/2.7 so particles spread around the path, and
			// each unit of curveAngle adds a full turn.
			float rot = i * Mathf.PI / 2.7f + Mathf.PI * 2f * curveAngle.Evaluate(t);

			par.transform.localScale = Vector3.one * 0.13f * new App.QuadraticRamp(0f, 0.5f, 0.7f, 1.5f, 1f, 0.8f).Evaluate(t);
			par.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1f, 1f, 1f, new App.QuadraticRamp(0f, 0f, 0.8f, 1f, 1f, 0f).Evaluate(t)));
			// The particle circles the path point at radius curveW(t), in the plane spanned by
			// normalV and binormal.
			par.transform.position = GetPosition(t) + 
				curveW.Evaluate(t) * (normalV * Mathf.Sin(rot) + binormal * Mathf.Cos(rot));
			
			if (par.LiveTime > particleLiveTime) {
				particleList.RemoveAt(i);
				Destroy(par.gameObject);
			}
		}
		
		timePosition += Time.deltaTime / 1.5f;
	}
	
	Vector3 GetPosition(float t) {
		// A curveX of 0 sits at target and 1 at from; curveY lifts the point along world up.
		return Vector3.Lerp(target.transform.position, from.transform.position, curveX.Evaluate(t)) + 
			Vector3.up * curveY.Evaluate(t);
	}
	
	////////////////////////////////////////////////////////////
	
	TreatmentHealerParticle EmitParticle () {
		
		SimpleSprite s = App.GameObjectUtils.CreateChild<SimpleSprite>(gameObject, null).Initialize(atlasMaterial, atlas).SetSpriteName(FightUiSprites.HealthIconSmall());
		
		TreatmentHealerParticle p = s.gameObject.AddComponent<TreatmentHealerParticle>();	
		particleList.Add(p);
		return p;
	}
	
}

public class TreatmentHealerParticle : MonoBehaviour {

	public float LiveTime = 0f;

	void Update () {
		if (Camera.main != null) {
			// Matching the main camera's rotation keeps the sprite facing the view; this is
			// skipped when no camera is tagged main.
			transform.rotation = Camera.main.transform.rotation;
		}
		
		LiveTime += Time.deltaTime;
	}

}
