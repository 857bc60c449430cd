/*
 * Holds attack collision group instances, calls each one's Update once per manager Update and
 * drops those whose IsDestroyed is then true. Each group receives this manager, so it can call
 * invokeHitEvent to pass a hit player to onHitEvent subscribers.
 */
using System.Collections.Generic;

public class AttackCollisionManager {
    public List<AttackCollisionGroupInstance> atkColGroupList;

    public event System.Action<FieldPlayerController> onHitEvent;

    public AttackCollisionManager(){
        atkColGroupList = new List<AttackCollisionGroupInstance>();
    }
    
    public void AddAttackCollisionGroup(AttackCollisionGroupInstance atkColGroupInst){
        atkColGroupList.Add(atkColGroupInst);
    }
    
    public void Update(){
        AttackCollisionGroupInstance atkColGroupInst;
        
        // Walking backward lets removing the current group leave unvisited indices unchanged.
        for (int i = atkColGroupList.Count - 1; i >= 0; i --){
            atkColGroupInst = atkColGroupList[i];
            atkColGroupInst.Update(this);
            
            if (atkColGroupInst.IsDestroyed){
                atkColGroupList.Remove(atkColGroupInst);
            }
        }
    }
    
    public void invokeHitEvent(FieldPlayerController tgt){
        // With no subscribers the event is null, so raising it is skipped.
        if (onHitEvent != null){
            onHitEvent(tgt);
        }
    }
    
    public void Dispose(){
        foreach (AttackCollisionGroupInstance inst in atkColGroupList){
            inst.Dispose();
        }
        // Groups are disposed first, then the list is emptied.
        atkColGroupList.Clear();
    }
}
