/*
 * Shows a burst in the player's color just under a landed die and returns it when done. The
 * particle system comes from a pool shared by all instances. While disabled is set, startMovement
 * ends the movement without creating anything.
 */
using UnityEngine;

namespace WarOfDice {	
	public class DiceLandingEffect : GameObjectMovement {		
		private ParticleSystem effect;
		private Dice dice;
		private Color color;
		private bool disabled = true;
		private static ParticleSystemManager PARTICLE_SYSTEM_MANAGER = new ParticleSystemManager("Explosion");
		private static float DURATION = 1.0f;

		public DiceLandingEffect (Dice die, Color color) : base(null, "DiceLandingEffect") {		
			this.dice = die;
			this.color = color;
        }

        public override void startMovement()
        {
            base.startMovement();

            if (disabled)
            {
                ended = true;
            }
            else
            {
                createEffect();
            }
        }		

		private void createEffect () {
			Debug.Log(PARTICLE_SYSTEM_MANAGER);
            Vector3 pos = dice.getGameObject().transform.position;
            // Moves the point toward the world origin by half the die's width, e.g. a die at (0,
            // 10, 0) with width 1 gives (0, 9.5, 0).
            pos -= pos.normalized * Dice.DICE_SIZE.x * 0.5f;
            effect = PARTICLE_SYSTEM_MANAGER.checkoutParticleSystem(color, pos);
		}				        
		
		public override void update () {
			if (ended) {
				return;
			}
			
			// Hands the system back to the pool once it has died out or after one second.
			if (!effect.IsAlive() || Time.time - startTime > DURATION) {
				PARTICLE_SYSTEM_MANAGER.returnParticleSystem (effect);				
				ended = true;
			}					
		}		
	}	
}
