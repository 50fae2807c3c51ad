/*
 * Stores the bank balance and each weapon type's stock in PlayerPrefs, and prices weapons and
 * victories from fixed tables. buyWeapon checks capacity and money, then debits the bank and adds
 * one unit. useWeapon checks the lock and the stock, then removes one unit. Attack is free in
 * both. Values are read back from PlayerPrefs on every call.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace WarOfDice{
	public class Armory{

       /// <summary>
       /// While true, useWeapon throws for any weapon except Attack.
       /// </summary>
       public static bool isLocked = true;




       public static Dictionary<WeaponType, string> WEAPON_DISPLAY_NAMES = new Dictionary<WeaponType, string>{
			{WeaponType.Attack, "Normal Attack"},
			{WeaponType.Trap, "Bomb Trap"},
			{WeaponType.Redeploy, "Redeploy"},
			{WeaponType.Kamikaze, "Kamikaze"}};

       /// <summary>
       /// Attack has no entry, so getWeaponCost(Attack) throws KeyNotFoundException; buyWeapon
       /// returns before looking Attack up.
       /// </summary>
       private static Dictionary<WeaponType, int> WEAPON_COST = new Dictionary<WeaponType, int>{
			{WeaponType.Trap, 10},
			{WeaponType.Redeploy, 20},
			{WeaponType.Kamikaze, 25}};

       /**
		 * Map factor multiply number of players -1 = victory award
		 */

		private static Dictionary<string, int> VICTORY_AWARD_MAP_FACTOR = new Dictionary<string, int>(){
			{MapName.EARTH, 10},
			{MapName.MOON, 15},
			{MapName.MARS, 20},
			{MapName.JUPITER, 25},
			{MapName.SATURN, 30}};

       private static int VICTORY_AWARD_MAP_FACTOR_DEFAULT = 10;

       public static int MAX_WEAPON_CAPACITY = 20;
	
		/// <summary>
		/// The award is the map factor times the number of opponents, with at least one opponent.
		/// Mars with 4 players gives 20 × 3 = 60; an unlisted map with 2 players gives 10 × 1 = 10.
		/// </summary>
		public static int getVictoryAward(string mapName, int numPlayers){

			int mapFactor = VICTORY_AWARD_MAP_FACTOR.ContainsKey(mapName) ? VICTORY_AWARD_MAP_FACTOR[mapName] : VICTORY_AWARD_MAP_FACTOR_DEFAULT;

			int numOpponents = Mathf.Max(1, numPlayers - 1);
			
			return mapFactor * numOpponents;
		}
	
		public static int getWeaponCost(WeaponType weapon){
			return WEAPON_COST[weapon];
		}
		
		
		private static void checkIsArmoryLocked(){
			if (isLocked){
				throw new Exception("Armory is locked! Advanced weapon currently cannot be used if there are" +
					" more than one human players. ");
			}
		}
		
		public static int getBankBalance(){
			return PlayerPrefs.GetInt ("BankBalance", 100);
		}


		/// <summary>
		/// A change that would leave the balance below zero is dropped with only a log line, so the
		/// caller gets no error; buyWeapon checks the balance itself before calling.
		/// </summary>
		public static void changeBankBalance(int delta){
			
			int newBalance = getBankBalance() + delta;



			if (newBalance < 0){
				
				Debug.Log("newBalance (" + newBalance + ") < 0, do nothing");
				
				return;
			}  
			PlayerPrefs.SetInt("BankBalance", newBalance);



		}
		
		
		public static void addWeaponCapacity(WeaponType type, int incrementAmount){
			
			
			int currentCapacity = getWeaponAmount(type);
			int newAmount = currentCapacity + incrementAmount;
			// Rejects a negative increment, and also a sum that wraps past int.MaxValue to a
			// smaller value.
			if (newAmount < currentCapacity){
				
				Debug.Log("newAmount < currentCapacity, do nothing");
				
				return;
			}
			
			if (newAmount > MAX_WEAPON_CAPACITY){
				newAmount = MAX_WEAPON_CAPACITY;
				Debug.Log("Cap weapon capacity at " + MAX_WEAPON_CAPACITY);
			}
			
			setWeaponAmount(type, newAmount);
		}
		
		
		/// <summary>
		/// Stock defaults to 5 per type when no key exists. The key uses the enum name, such as
		/// WeaponAmount_Trap.
		/// </summary>
		public static int getWeaponAmount(WeaponType type){
			
			if (TutorialController.IS_TUTORIAL){
				return 99; // No limit for tutorial.
			}
			
			return PlayerPrefs.GetInt("WeaponAmount_" + type, 5);
		}
		
		private static void setWeaponAmount(WeaponType type, int amount){
			
			if (amount < 0){
				Debug.LogError("Invalid new amount < 0: " + amount);
				return;
			}
			
			PlayerPrefs.SetInt("WeaponAmount_" + type, amount);
		}
		
		public static void useWeapon(WeaponType type){
			
			if (WeaponType.Attack.Equals(type)){
				// Attack is always available.
				return;
			}
			
			// The lock check comes before the tutorial shortcut, so a locked armory throws even
			// in the tutorial.
			checkIsArmoryLocked();
			
			
			if (TutorialController.IS_TUTORIAL){
				// No limit for tutorial.
				return;
			}
		
			// With the stock at 0 this throws and nothing is written.
			if (getWeaponAmount(type) < 1){
				throw new Exception("Weapon " + type + " is not available");
			}
			
			setWeaponAmount(type, getWeaponAmount(type) - 1);
		}
		
		
		public static void buyWeapon(WeaponType type){

			if (WeaponType.Attack.Equals(type)) {
				return;
			}
			
			// Capacity is checked before money, so a full stock throws without touching the
			// balance.
			if (getWeaponAmount(type) >= MAX_WEAPON_CAPACITY){
				throw new Exception("No more space for weapon " + type);
			}
		
			int balance = getBankBalance();
			int cost = WEAPON_COST[type];
			if (balance < cost){
				throw new Exception("Not enough money (balance:" + balance + ") to buy " + type + " (" + cost + ")" );
			}
		
			// The debit and the stock increase are two separate PlayerPrefs writes.
			changeBankBalance(- cost);
			setWeaponAmount(type, getWeaponAmount(type) + 1);
		}
	
	
	}
}
