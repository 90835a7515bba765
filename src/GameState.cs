/*
 * Collects a snapshot of the current run for analytics and logging. Each accessor reads live
 * values when it is called: saved strings from EconomyController and fields of the
 * EnemyInfoController and PlaylistController instances. ToDict packs the values under fixed
 * uppercase keys, and ToString joins them into one readable line, so both reflect the state at the
 * moment of the call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameState
{
				public static string characterSelected()
				{
						// With a null default, a player who has nothing saved under this key
						// reports null here and in ToDict.
						return EconomyController.playerStringForKey("character selected", null);
				}
				
				public static int enemiesKilled()
				{
						return EnemyInfoController.instance.totalEnemyKilledCount;
				}        
			
				public static string missionName()
				{						
						return PlaylistController.instance.MissionName;
				}					

				public static int missionCount()
				{				
						return PlaylistController.instance.missionCount;
				            
				}    
					
				public static int questCount()
				{
						return PlaylistController.instance.questCount;
				}        
     		
				public static int roundTimer() 			
				{
						// The cast truncates toward zero, so a timer of 12.9 reports 12.
						return (int)PlaylistController.instance.timer;
				}
				      
				public static string waveName() 
				{								
						return PlaylistController.instance.name;
				}
   
				public static int waveCount()
				{
						return PlaylistController.instance.waveCount;
					
				}

                public static string weaponSelected()
                {
                        return EconomyController.playerStringForKey("slot item selected",null);
                }			   
			
				public static string questName()
				{	
					// Before any quest is set, the name falls back to "startup".
					if (PlaylistController.instance.currentQuest != null) {						
						return PlaylistController.instance.currentQuest.name;
					}					
					return "startup";					
				}



				public static Dictionary<string , object> ToDict()
				{
						// Add throws on a repeated key, so every entry below must use its own key.
						Dictionary<string, object> data = new Dictionary<string, object>();

						data.Add("CHARACTER", characterSelected());
						
						data.Add("ENEMIES", enemiesKilled());
						data.Add("MISSION_NAME", missionName());
						data.Add("MISSIONS", missionCount());
						data.Add("QUEST_NAME", questName());
						data.Add("QUESTS", questCount());
						data.Add("TIME", roundTimer ());            
            
						data.Add("WAVE_NAME", waveName());
						data.Add("WAVES", waveCount());
						data.Add("WEAPON", weaponSelected());

						return data;
				}
				public static string ToString()
				{

               
						return 

                                " Character:" + characterSelected()+
                                " Weapon:"+ weaponSelected() +
								" Enemies:" + enemiesKilled()+                        
								" Quest name:" + questName()
								+" Quests:"+ questCount()
								+" Mission name:"+ missionName()                         
								+" Missions:"+ missionCount()
								+" Time (s):"+ roundTimer()					
								+" Wave name"+ waveName()
								+" Waves:"+ waveCount();


				}
}
