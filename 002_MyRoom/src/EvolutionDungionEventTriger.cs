/*
 * Forwards a trigger-exit as a SendMessage call to a configured object, but only when the leaving
 * collider's GameObject has exactly the configured name.
 */
using UnityEngine;

public class EvolutionDungionEventTriger : MonoBehaviour {

	GameObject eventSendObject = null;
	string eventSendMethod;
	string colliderJudgObjName;

	public void SetInfo(GameObject sendObj, string sendMethod, string judgName){
		eventSendObject = sendObj;
		eventSendMethod = sendMethod;
		colliderJudgObjName = judgName;
	}

	private void OnTriggerExit (Collider col) {
		// Exits are ignored until SetInfo supplies a target.
		if(eventSendObject != null){
			if(colliderJudgObjName == col.gameObject.name){
				eventSendObject.SendMessage(eventSendMethod);
			}
		}
	}
}
