/*
 * Collects the hit results reported for each struck GameObject and applies them together in
 * Update, keeping at most one pending result per object. AddCollision merges each new
 * CollisionParameters into a dictionary keyed by MainObject, replacing the stored entry only when
 * the new one ranks higher by fixed rules: damage over none, kickback over none, squash over none,
 * and stomp kickback over any other style. ProcessCollisions drops the first player's damage when
 * the enemy that hit her was itself damaged by her in the same batch. It then applies damage,
 * squash, kickback and hit events to each remaining object and clears the batch. Start must run
 * before any AddCollision call, because Start creates the dictionary.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.CorgiEngine
{
	public class BGCollisionManager : Singleton<BGCollisionManager>
	{

        /// <summary>
        /// Pending results, one per struck object, filled by AddCollision and emptied at the end of
        /// each completed ProcessCollisions; it is null until Start runs.
        /// </summary>
        public Dictionary<GameObject, CollisionParameters> collisions;
		
		/// <summary>
		/// With ShowDebugLogs alone, only the batch start and end lines and one line per applied
		/// entry are printed; the detailed merge and filter logs need both flags.
		/// </summary>
		public bool ShowDebugLogs;
        public bool ShowFullDebugLogs;
        
		public void Start()
        {
	        collisions=new Dictionary<GameObject, CollisionParameters>();
        }

		public void AddCollision(CollisionParameters collisionParams)
		{
            CollisionParameters existingParams;
            
            // One object can be reported by several sources in a frame; only one entry per
            // MainObject survives, chosen by the rules below.
            if (collisions.TryGetValue(collisionParams.MainObject, out existingParams)) //ak uz je v zozname tak nastav behom nasledovne
            {
				if (ShowDebugLogs&&ShowFullDebugLogs)
		            Debug.Log("try to replace "+collisionParams.MainObject.name + " gets - "+collisionParams.HitType+"("+existingParams.HitType+")"+
	                          " - Damage "+collisionParams.GetDamage+" - "+collisionParams.GetKickback+" - Squash "+collisionParams.MakeSquash.ToString()+" - "+collisionParams.EventOnHit);
				
				// Each rule can only set doReplace and never clears it, so one matching rule is
				// enough. Example: stored {damage 0} and new {damage 1} replaces by the first
				// rule; stored {damage 2, kickback None} and new {damage 1, some kickback}
				// replaces by the second, even though the new damage is lower.
				bool doReplace=false;
				
                if(existingParams.GetDamage==0 && collisionParams.GetDamage>0)
                {
	                doReplace =true;
                }
                
                // Between two damaging hits, the one that also carries kickback wins.
                if(existingParams.GetDamage>0 && collisionParams.GetDamage>0 &&
                   existingParams.GetKickback==KickbackStyles.None && collisionParams.GetKickback!=KickbackStyles.None)
                {
	                doReplace =true;
                }

                if (!existingParams.MakeSquash && collisionParams.MakeSquash)
                {
	                doReplace=true;
                }

                // Stomp kickback outranks every other kickback style, whatever the damage values
                // are.
                if (existingParams.GetKickback != KickbackStyles.StompKickback && collisionParams.GetKickback == KickbackStyles.StompKickback)
                { //pripad kedz existuje damage dostane od kamena v behu Yui s kickbackom... a potom damage dostane od enemaka nad
	                doReplace=true;
                }
                
                if(doReplace)
                {
                    // Remove comes first because Add throws on a key that is already present.
                    collisions.Remove(collisionParams.MainObject);
                    collisions.Add(collisionParams.MainObject, collisionParams);
                    if (ShowDebugLogs&&ShowFullDebugLogs)
                    Debug.Log("REPLACE " + collisionParams.MainObject.name + " gets - " + collisionParams.HitType + "(" + existingParams.HitType + ")" +
                              " - Damage " + collisionParams.GetDamage + " - " + collisionParams.GetKickback + " - Squash " + collisionParams.MakeSquash.ToString() + " - " + collisionParams.EventOnHit);
                }
                else
                {
                    if (ShowDebugLogs&&ShowFullDebugLogs)
                    Debug.Log("NO REPLACE");
                }
            }
            else //inak pridaj novy
            {
	            // The first report for an object is stored exactly as given.
	            collisions.Add(collisionParams.MainObject, collisionParams);
	            
	            if (ShowDebugLogs&&ShowFullDebugLogs)
	            Debug.Log("ADD " + collisionParams.MainObject.name + " gets - " + collisionParams.HitType + " - " +
	                      "Damage " + collisionParams.GetDamage + " - " + collisionParams.GetKickback + 
	                      " - Squash " + collisionParams.MakeSquash.ToString() + " - " +collisionParams.EventOnHit);
            }
		}

		public void Update()
		{
			// The batch is handled at most once per frame, and only when something was reported.
			if (collisions.Count>0)
			{
				ProcessCollisions();
			}
		}

		public void ProcessCollisions()
		{

			// While the GameManager is missing or paused, the method returns before Clear, so
			// pending entries are kept and later AddCollision calls keep merging into them until
			// play resumes.
			if (!PersistentSingleton<GameManager>.Instance || PersistentSingleton<GameManager>.Instance.Paused)
			{
				return;
			}
			

			if(ShowDebugLogs&&collisions.Count > 0) Debug.Log(Time.time+"======- Processing collisions START");
			
			if (ShowDebugLogs&&ShowFullDebugLogs)
			Debug.Log("pred vyfiltrovanim");
            
			// This snapshot of the values lets the filter loop remove entries from collisions
			// without changing the collection it is walking.
			List<CollisionParameters> listCopy = new List<CollisionParameters>();
			foreach (KeyValuePair<GameObject,CollisionParameters> pair in collisions)
			{

				listCopy.Add(pair.Value);
				if (ShowDebugLogs&&ShowFullDebugLogs)
				{
					string cache="self or null";
					if (pair.Value.InstigatorMainObject) cache = pair.Value.InstigatorMainObject.name;
					  Debug.Log(" "+  pair.Value.MainObject.name + " -  - Damage "+pair.Value.GetDamage+" - "+  pair.Value.GetKickback+ 
				                " from "+cache+"/"+pair.Value.Instigator.name+" to "+pair.Value.GetKickbackDirection +"   Squash="+pair.Value.MakeSquash.ToString());
				}
				
			}
			
			//vyfiltruj. ak dostala Yui damage od enemaka tak doesnt matter
			for (int i = listCopy.Count-1; i > -1; i--)
			{
				CollisionParameters param;

				param = listCopy[i];
				
				// Only the first player's damaging entry can be filtered out; Unity's bool check
				// on MainObject also skips an object that has been destroyed.
				if(param.MainObject && param.MainObject == LevelManager.Instance.Players[0].gameObject && param.GetDamage>0) // je to yuko a dostala damage
				{
					//pozri sa ci zasiahla enemaka dostal damage od Yui tak ho vymaz z kolizii
					if (ShowDebugLogs&&ShowFullDebugLogs) Debug.Log("Yui dostala damage");
					// ReferenceEquals keeps a true null key away from ContainsKey, which throws on
					// null.
					if (!ReferenceEquals(param.InstigatorMainObject, null) && collisions.ContainsKey(param.InstigatorMainObject))//pozri ci klucom je mainobj od CollisionParam
					{
						if (ShowDebugLogs&&ShowFullDebugLogs) Debug.Log("Yui dostala damage a existuje enemak");
						CollisionParameters instigatorParams = collisions[param.InstigatorMainObject];
						// Example: the player lands on an enemy. The enemy's entry has damage with
						// the player as instigator, and the player's entry has damage with the
						// enemy as instigator, so the player's entry is removed and only the enemy
						// is hurt. If the enemy's entry has no damage or another instigator, the
						// player's damage stands.
						if (instigatorParams.GetDamage>0 && instigatorParams.InstigatorMainObject == LevelManager.Instance.Players[0].gameObject)
						{
							if (ShowDebugLogs&&ShowFullDebugLogs) Debug.Log("Yui dostala damage a existuje enemak a ten tiez dostal damage");
							collisions.Remove(param.MainObject);
						}
					}
				}
			}
				                    
			if(ShowDebugLogs&&ShowFullDebugLogs)
			Debug.Log("------ po vyfiltrovani:");
			//iterate through all collisions and deliver damage
			foreach (KeyValuePair<GameObject,CollisionParameters> pair in collisions)
			{
				// Entries whose object was destroyed after being reported are skipped. Objects are
				// visited in dictionary enumeration order, which need not match the order of the
				// reports.
				if(pair.Value.MainObject)
				{
					// Squash and damage need BGHealth, but kickback and events below run whether
					// or not the object has one.
					BGHealth characterHealth = pair.Value.MainObject.GetComponentNoAlloc<BGHealth>();
					if(characterHealth!=null)
					{
						if (pair.Value.GetDamage>0) characterHealth.Damage(pair.Value.GetDamage,pair.Value.Instigator,pair.Value.DamageType,false);
						if (pair.Value.MakeSquash) characterHealth.Squash();
						
					}

					// Kickback is applied independently of damage, so a zero-damage entry can
					// still push its object.
					if (pair.Value.GetKickback != KickbackStyles.None)
					{
						BGKickback.DoKickback(pair.Value.MainObject.GetComponentNoAlloc<BGCorgiController>(),pair.Value.GetKickback,
						true,pair.Value.KickbackEffect,pair.Value.KickbackSfxName,pair.Value.GetKickbackDirection,
						pair.Value.MakeParalyzed, pair.Value.MakeParalyzedTime);
					}

					// Hit events run in array order, after the damage, squash and kickback for the
					// same object.
					if (pair.Value.EventOnHit != null)
					{
						for (int i = 0; i < pair.Value.EventOnHit.Length; i++)
						{
							pair.Value.EventOnHit[i].Invoke();
						}
					}
				
					if(ShowDebugLogs)
					Debug.Log(" "+ pair.Value.MainObject.name + " -  - Damage "+pair.Value.GetDamage+" - "+  pair.Value.GetKickback+
                              " - Squash "+pair.Value.MakeSquash.ToString()+" - Event "+pair.Value.EventOnHit);

				}
			}	
			
			if (ShowDebugLogs&&collisions.Count > 0) Debug.Log(Time.time+"======- Processing collisions END");
			// Every processed entry is discarded after this single pass, so a result never applies
			// twice.
			collisions.Clear();
		}

    }
}
