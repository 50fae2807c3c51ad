/*
 * Removes a die and gives it back to DiceObjectManager. Without vanishEffect, its scale is zeroed
 * at once. With vanishEffect, it shrinks each frame under a particle burst in the given color.
 * startMovement creates the visual and update finishes the job.
 */
using System;
using UnityEngine;

namespace WarOfDice {
	public class DiceDestroyEffect : GameObjectMovement {
		private Dice dice;
		private Color color;
		private ParticleSystem effect;
		private bool vanishEffect;
		private DiceObjectManager diceObjectManager;
		private float shrinkingFactor = 0.9f;
		private float DURATION = 1;
		
		public DiceDestroyEffect (Dice dice, Color color, bool vanishEffect, DiceObjectManager diceObjectManager) : base(null, "DiceDestroyEffect") {
			this.dice = dice;
			this.color = color;
			this.vanishEffect = vanishEffect;
			this.diceObjectManager = diceObjectManager;
		}
		
		private void createEffect () {
			if (vanishEffect) {
				effect = UnityEngine.Object.Instantiate(Resources.Load("Vanish", typeof(ParticleSystem))) as ParticleSystem;
				effect.transform.position = dice.getGameObject().transform.position;
				effect.transform.rotation = Quaternion.LookRotation(effect.transform.position);
				effect.startColor = color;
			} else {
				dice.getGameObject ().transform.localScale = Vector3.zero;
			}
		}
		
		public override void startMovement () {
			base.startMovement();
			createEffect ();      
		}
		
		public override void update() {						
			base.update();
			if (ended) {
				return;
			}
			
			// Scale was already zeroed in createEffect, so the die is returned on the first
			// update.
			if (!vanishEffect) {
				diceObjectManager.returnDice(dice);
				ended = true;				
				return;
			}
			
			// Scale falls by 10% per update, e.g. to about 0.35 of its size after ten frames.
			dice.getGameObject().transform.localScale = dice.getGameObject().transform.localScale*shrinkingFactor;
			
			if (vanishEffect) {			
				// Finishes when the particles have died out or one second has passed, whichever
				// comes first.
				if (!effect.IsAlive() || Time.time - startTime > DURATION) {
					UnityEngine.Object.Destroy(effect.gameObject);
					diceObjectManager.returnDice(dice);
					ended = true;
				}
			}
		}
	}	
}
