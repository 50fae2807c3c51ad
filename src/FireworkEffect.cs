/*
 * Launches a colored particle trail from a point along a direction, slowing it at a constant rate
 * until its speed turns negative. The trail is then replaced by an explosion at its last position.
 * Nothing moves until delay seconds after startMovement.
 */
using System;
using UnityEngine;

namespace WarOfDice {
	public class FireworkEffect : GameObjectMovement {
		public float initSpeed = 1;
		public float acceleration = -1;
		
		private Vector3 fireworkPos = Vector3.zero;
		private Vector3 fireworkDir = Vector3.up;
		
		private float currentSpeed;
		
		private ParticleSystem launchEffect;
		private ParticleSystem explodeEffect;
		
		private Color color;
		
		private float delay;
		
		public FireworkEffect (Vector3 fireworkPos, Vector3 fireworkDir, Color color, float delay) : base(null, "FireworkEffect") {
			this.fireworkPos = fireworkPos;
			this.fireworkDir = fireworkDir;
			this.color = color;
			this.delay = delay;
		}
		
		public override void startMovement () {
			base.startMovement ();
			this.currentSpeed = this.initSpeed;
			this.launchEffect = UnityEngine.Object.Instantiate (Resources.Load ("FireworkLaunch", typeof(ParticleSystem))) as ParticleSystem;
			// Faces the trail opposite the flight direction.
			this.launchEffect.transform.rotation = Quaternion.LookRotation (-this.fireworkDir);
			this.launchEffect.startColor = this.color;
			this.startTime = Time.time;
		}

		public override void update () {
			if (Time.time < this.startTime + delay) {
				return;
			}

			if (ended) {
				return;
			}

			if (this.launchEffect != null) {
				// Simple per-frame step: with the defaults (speed 1, acceleration -1) the trail
				// flies about 1 s and covers about 0.5 units.
				this.fireworkPos = this.fireworkPos + Time.deltaTime * this.currentSpeed * this.fireworkDir;
				this.launchEffect.transform.position = this.fireworkPos;

				this.currentSpeed = this.currentSpeed + Time.deltaTime * this.acceleration;

				if (this.currentSpeed < 0) {
					UnityEngine.Object.Destroy (this.launchEffect.gameObject);
					this.launchEffect = null;
				}
			} else if (this.explodeEffect == null) {
				this.explodeEffect = UnityEngine.Object.Instantiate (Resources.Load ("FireworkExplode", typeof(ParticleSystem))) as ParticleSystem;
				this.explodeEffect.startColor = this.color;
				this.explodeEffect.transform.position = this.fireworkPos;

				float destroyTime = 3.0f;
				// Unity destroys the explosion 3 s later, so the movement ends while it is still
				// visible.
				UnityEngine.Object.Destroy (this.explodeEffect.gameObject, destroyTime);
				ended = true;
			}
		}
	}	
}
