/*
 * Culls this object's direct children by distance to the player. Init collects each child that has
 * an EntityDisabler, then starts Check. Check runs forever, activating or deactivating one entity
 * per short realtime wait and dropping destroyed entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EnvironmentManager : MonoBehaviour
{
    private Transform t;
    private List<EntityDisabler> entities;
    List<EntityDisabler> remove;

    const float MAX_DIST = 30f;
    
    /// <summary>
    /// Call this only after Player.Instance exists. Children added later are not tracked.
    /// </summary>
    public void Init(){
        t = Player.Instance.transform;

        entities = new List<EntityDisabler>();
        remove = new List<EntityDisabler>();
        for(int i = 0; i < transform.childCount; i++){
            if(transform.GetChild(i).TryGetComponent<EntityDisabler>(out var script)) entities.Add(script);
        }

        StartCoroutine(Check());
    }

    IEnumerator Check(){
        float cycletime = 0.5f;
        int entitycount = entities.Count;
        // One cycle is spread across all entities. For example, 9 entities give 0.5 / 10 = 0.05 s
        // between checks. The +1 avoids dividing by zero.
        float timeperiteration = cycletime / (entitycount + 1);
        while (true) 
        {
            foreach(EntityDisabler x in entities){
                // A destroyed entity compares equal to null under Unity's rules. Removal is
                // deferred because the list can't change while foreach is iterating it.
                if(x == null){
                    remove.Add(x);
                    continue;
                }
                float dist = Vector2.Distance(x.position, t.position);
                if(dist > MAX_DIST) x.Set(false); else x.Set(true);
                // The realtime wait keeps culling running even when Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(timeperiteration);
            }

            if(remove.Count != 0){
                entitycount = entities.Count;
                timeperiteration = cycletime / (entitycount + 1);
            }
            remove.ForEach(x => entities.Remove(x));
            remove.Clear();

            // With no entities, foreach never yields, so this wait stops the loop from spinning
            // within a single frame.
            if(entities.Count == 0){
                yield return new WaitForSecondsRealtime(timeperiteration);
                continue;
            }
        }
    }
}
