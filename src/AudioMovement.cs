/*
 * Plays one clip as an independent movement: the constructor reuses or adds the object's
 * AudioSource and loads the clip from Resources, startMovement fires it once, and update ends the
 * movement when the source stops playing.
 */
using UnityEngine;

namespace WarOfDice {
	public class AudioMovement : GameObjectMovement {
		private AudioSource audio;
		private AudioClip clipObj;
		
		public AudioMovement (GameObject gameObject, string clipName) : base(null, "AudioMovement")
		{						
			this.isIndependent = true;
			audio = (AudioSource) gameObject.GetComponent (typeof(AudioSource));
			if (audio == null) {
				audio = (AudioSource)gameObject.AddComponent (typeof(AudioSource));
			}

			clipObj = Resources.Load (clipName) as AudioClip;
		}

		public override void startMovement () {
			base.startMovement ();
			audio.PlayOneShot (clipObj);
		}

		public override void update () {
			base.update ();
			if (!ended && !audio.isPlaying) {
				ended = true;
			}
		}
	}
}
