/*
 * Plays a particle effect from a Resources prefab at a given position as a queue step, ending once
 * the effect object has been destroyed.
 */
using UnityEngine;

namespace WarOfDice{
	public class ParticleEffectMovement : GameObjectMovement{

		private static float TIMEOUT = 1f;

		private ParticleSystem effect;
		
		private Vector3 pos;

		private string prefabName;

		public ParticleEffectMovement(Vector3 pos, string prefabName) :
			base(null, "ParticleEffectMovement"){

			this.pos = pos;
			this.prefabName = prefabName;
		}

		public override void startMovement(){
			Debug.Log("ParticleEffectMovement.startMovement");

			base.startMovement();
			createEffect();

			// The effect is destroyed one second after starting; Unity's overloaded null check
			// then reports it as null, which update uses to end the movement.
			Object.Destroy(effect.gameObject, TIMEOUT);
		}

		private void createEffect(){
			effect = Object.Instantiate(
				Resources.Load(prefabName, typeof(ParticleSystem))) as ParticleSystem;

			effect.transform.position = pos;
			// LookRotation of the position vector points the effect outward from the world origin.
			effect.transform.rotation = Quaternion.LookRotation(effect.transform.position);
		}

		public override void update(){
			if(ended){
				return;
			}

			if(effect == null){
				ended = true;
			}
		}
	}
}
