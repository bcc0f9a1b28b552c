/*
 * Declares only private state flags and has no methods or callbacks.
 */
using UnityEngine;

public class IlsStoreKit : MonoBehaviour {

	private bool billingSupported;
	private bool receivedProducts;
	private bool processing;
}
