/*
 * Subscribes logging handlers to five Prime31 Android billing events when the component starts;
 * purchase events log both arguments, and nothing beyond logging happens in response.
 */
using UnityEngine;
using Prime31;

public class DroidBilling : MonoBehaviour {


	void Start () {

		IABAndroidManager.billingSupportedEvent += (obj) => { Debug.Log("billingSupportedEvent: " + obj);};
		IABAndroidManager.purchaseSucceededEvent += (arg1, arg2) => {Debug.Log("purchaseSucceededEvent: " + arg1 + " : " + arg2); };
		IABAndroidManager.purchaseCancelledEvent += (arg1, arg2) => { Debug.Log("purchaseCancelledEvent: " + arg1 + " : " + arg2); };
		IABAndroidManager.purchaseFailedEvent += (arg1, arg2) => { Debug.Log("purchaseFailedEvent: " + arg1 + " : " + arg2); };
		IABAndroidManager.purchaseRefundedEvent += (arg1, arg2) => { Debug.Log("purchaseRefundedEvent: " + arg1 + " : " + arg2); };



	}
	
}
