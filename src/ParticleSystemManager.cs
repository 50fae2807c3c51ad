/*
 * Pools instances of one particle-system prefab, loaded from Resources by name.
 * checkoutParticleSystem reuses a stopped instance when one is available and otherwise
 * instantiates a new one, then places, orients, colours and plays it. returnParticleSystem stops
 * it and puts it back for the next checkout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WarOfDice{
	internal class ParticleSystemManager{
		private string particleSystemName;

		private Stack<ParticleSystem> particleSystemStack =
			new Stack<ParticleSystem>();

		public ParticleSystemManager(string particleSystemName){
			this.particleSystemName = particleSystemName;
		}

		public ParticleSystem checkoutParticleSystem(Color color, Vector3 position){
			ParticleSystem particleSystem = null;
			if(particleSystemStack.Count == 0){
				particleSystem = Object.Instantiate(
					Resources.Load(particleSystemName, typeof(ParticleSystem))) as ParticleSystem;
			}else{
				particleSystem = particleSystemStack.Pop();
			}

			particleSystem.transform.position = position;
			particleSystem.transform.rotation =
				Quaternion.LookRotation(particleSystem.transform.position);
			// The colour is set on every checkout, so a reused instance shows the new caller's
			// colour instead of its previous one.
			particleSystem.startColor = color;
			particleSystem.Play();
			return particleSystem;
		}

		public void returnParticleSystem(ParticleSystem particleSystem){
			//clean up
			particleSystem.Stop();
			particleSystemStack.Push(particleSystem);
		}

		/// <summary>
		/// Reports the prefab name and the number of idle instances in the pool.
		/// </summary>
		public override string ToString(){
			return "ParticleSystemManager(" + particleSystemName + ") size:" +
				particleSystemStack.Count;
		}
	}
}
