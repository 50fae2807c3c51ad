/*
 * Creates and pools die objects, handing them out coloured for a given player and taking them back
 * for reuse. On the first creation it lazily builds one texture per player from the list given to
 * the constructor, plus an invisible template object with a trail, and every new die is a clone of
 * that template parented to dicePlanet. checkoutDice reuses a pooled die when one is available,
 * then applies the player's texture and trail tint, the standard size and the starting position.
 * returnDice shrinks the die to zero, moves it to the origin, drops its movement queues and pushes
 * it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WarOfDice{
	/*
	 * Dice object creation and pooling logic extracted from Area.
	 */
	public class DiceObjectManager {
		
		private Dictionary<Player, Texture2D> playerDiceTextures;
		private GameObject diceGameObject;
		private GameObject dicePlanet;
		private Stack<Dice> diceStack = new Stack<Dice>();

		private List<Player> players;

		public DiceObjectManager(List<Player> players, GameObject dicePlanet){
			this.players = players;
			this.dicePlanet = dicePlanet;
		}

		/// <summary>
		/// Textures are keyed by player, so a player missing from the constructor's list has no
		/// entry and checkoutDice's lookup for it throws KeyNotFoundException.
		/// </summary>
		private void initDiceTextures(List<Player> players){
			playerDiceTextures = new Dictionary<Player, Texture2D>();
			//generate dice textures
			foreach(Player player in players){
				//texture for six sides
				playerDiceTextures[player] = SimpleDiceCreator
					.createTexture(player.getColor(), player.getDiceDotColor());
			}
		}

		private void initDiceGameObject(GameObject dicePlanet){
			/*
			 * Initial gameObject for which subsequent objects are cloned
			 */
			diceGameObject = SimpleDiceCreator.create(Color.clear, Color.clear);
			diceGameObject.name = "Dice";
			// Zero scale keeps the template invisible in the scene while it stays available for
			// cloning.
			diceGameObject.transform.localScale = Vector3.zero;

			diceGameObject.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.up);
			diceGameObject.transform.position = Vector3.zero;
			diceGameObject.transform.parent = dicePlanet.transform;

			//https://unity3d.com/learn/tutorials/modules/beginner/live-training-archive/trail-renderer
			TrailRenderer trail = (TrailRenderer) diceGameObject.AddComponent(
				typeof(TrailRenderer));
			// The trail narrows from 0.08 wide to nothing over 0.4 seconds, leaving a tapering
			// streak behind a moving die.
			trail.time = 0.4f;
			trail.startWidth = 0.08f;
			trail.endWidth = 0f;
			trail.material = Resources.Load("DiceTrailMaterial") as Material;
		}
		
		/// <summary>
		/// The texture and template checks do work only on the first call and later calls reuse the
		/// results, so players added to the list afterwards get no texture.
		/// </summary>
		private Dice createDice(Player player){
			if(playerDiceTextures == null){
				initDiceTextures(players);
			}

			if(diceGameObject == null){
				initDiceGameObject(dicePlanet);
			}

			Dice dice = new Dice((GameObject) Object.Instantiate(diceGameObject));
			dice.getGameObject().transform.parent = dicePlanet.transform;
			return dice;
		}

		public Dice checkoutDice(Player player, Vector3 initLocation){
			//create or checkout an cached dice
			Dice movingDice = null;
			if(diceStack.Count == 0){
				movingDice = createDice(player);
			}else{
				movingDice = diceStack.Pop();
			}
			
			//set dice color to attacking color
			MeshRenderer meshRenderer = (MeshRenderer) 
				movingDice.getGameObject().GetComponent(typeof(MeshRenderer));
			// Renderer.material gives this renderer its own material instance, so retexturing a
			// pooled die does not recolour other dice.
			meshRenderer.material.SetTexture("_MainTex", playerDiceTextures[player]);
				
			//set dice trail color to attacking color
			TrailRenderer trailRenderer = (TrailRenderer)
				movingDice.getGameObject().GetComponent(typeof(TrailRenderer));
			trailRenderer.material.SetColor("_TintColor", player.getColor());
			
			//move dice to current area
			movingDice.getGameObject().transform.localScale =
				Dice.DICE_SIZE;
			movingDice.getGameObject().transform.position = initLocation;

			return movingDice;
		}

		/// <summary>
		/// Zero scale hides the die until its next checkout resets size and position. Clearing the
		/// queues means Dice.update sees no active movement, so old animations do not run on reuse.
		/// </summary>
		public void returnDice(Dice dice){
			//clean up moved dice
			dice.getGameObject().transform.localScale = Vector3.zero;
			dice.getGameObject().transform.position = Vector3.zero;
			dice.movementCollection.clear();

			diceStack.Push(dice);
		}
	}

}
