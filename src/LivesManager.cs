/*
 * Empty MonoBehaviour; it declares a parameterless constructor and nothing else.
 */
using UnityEngine;

public class LivesManager : MonoBehaviour
{
	public LivesManager()
	{
	}
}
